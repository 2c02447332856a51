/*
 * Turns every lexer or parser syntax error into a ParseCanceledException that carries the line,
 * column and message, so parsing stops at the first error.
 */
using System.IO;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    /// <summary>
    /// Antlr parser error listener, which causes the parse to throw a <see cref="ParseCanceledException"/> exception on error, rather than simply logging to console.
    /// </summary>
    public class ThrowingErrorListener : BaseErrorListener, IAntlrErrorListener<int>
    {
        /// <summary>
        /// The int overload serves the lexer, whose offending symbol is a character code. The
        /// IToken overload serves the parser. Both throw at the first error.
        /// </summary>
        public void SyntaxError(TextWriter output, IRecognizer recognizer, int offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e)
        {
            CancelParse(line, charPositionInLine, msg);
        }

        public override void SyntaxError(TextWriter output, IRecognizer recognizer, IToken offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e)
        {
            CancelParse(line, charPositionInLine, msg);
        }

        private void CancelParse(int line, int charPositionInLine, string msg)
        {
            throw new ParseCanceledException($"Error parsing, location: {line}:{charPositionInLine}, {msg}");
        }
    }
}
