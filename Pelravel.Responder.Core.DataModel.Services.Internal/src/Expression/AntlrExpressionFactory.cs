/*
 * Turns text into expressions or paths with an ANTLR lexer and parser. Each public method chooses
 * a grammar entry rule and a listener. Parse builds a fresh parser with a throwing error listener,
 * runs the rule while the listener assembles the result from parse events, and converts ANTLR
 * cancellation into ExpressionParseException. The lexer, parser and listener are new for every
 * call, so no state carries over between parses.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Internal.Antlr.Generated;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    /// <inheritdoc />
    public class AntlrExpressionFactory : IExpressionFactory
    {
        /// <inheritdoc />
        public IExpression ParseExpression(string input)
        {
            // ExpressionBuildingListener can produce either a path expression with an optional
            // suffix or a variable expression, depending on what the text matched.
            return Parse(
                input, 
                new ExpressionBuildingListener(),
                p => p.expressionTerminated());
        }

        /// <inheritdoc />
        public Path ParseFormTitlePath(string input)
        {
            return ParsePath(
                input,
                p => p.titlePathTerminated());
        }

        /// <inheritdoc />
        public Path ParseDependsOnPath(string input)
        {
            return ParsePath(
                input, 
                p => p.dependsOnPathTerminated());
        }

        /// <inheritdoc />
        public Path ParseGeneralPath(string input)
        {
            return ParsePath(
                input,
                p => p.anyPathTerminated());
        }

        /// <summary>
        /// The three path methods differ only in the grammar rule. The same text can therefore be
        /// accepted as a general path but rejected as a title or depends-on path.
        /// </summary>
        private Path ParsePath(string input, Func<ExpressionParser, RuleContext> ruleAccessor)
        {
            return Parse(
                input,
                new PathBuildingListener(),
                ruleAccessor);
        }

        private T Parse<T>(string input, IBuildingListener<T> listener, Func<ExpressionParser, RuleContext> ruleAccessor)
        {
            ExpressionParser parser = CreateParser(input);
            // The listener must be attached before the rule is invoked, because it gathers its
            // result from events raised during that call.
            parser.AddParseListener(listener);

            try
            {
                // The rule's return value is discarded, and the result is read from the listener
                // afterwards.
                ruleAccessor(parser);
            }
            catch (ParseCanceledException ex)
            {
                // Only ANTLR cancellation is wrapped. listener.Result is read outside the try, and
                // ExpressionBuilder.Build can itself throw ExpressionParseException when a
                // variable and a path are mixed.
                throw new ExpressionParseException("Error parsing expression " + input, ex);
            }

            return listener.Result;
        }
        
        private ExpressionParser CreateParser(string input)
        {
            // One listener instance is shared by the lexer and the parser, so both bad characters
            // and bad token sequences end the parse with ParseCanceledException.
            ThrowingErrorListener errorListener = new ThrowingErrorListener();

            ExpressionLexer lexer = new ExpressionLexer(new AntlrInputStream(input));
            lexer.AddErrorListener(errorListener);

            ExpressionParser parser = new ExpressionParser(new CommonTokenStream(lexer));
            parser.AddErrorListener(errorListener);

            return parser;
        }
    }
}
