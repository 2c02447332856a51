/*
 * Turns any lexer or parser syntax error into a ParseCanceledException carrying the error
 * position, so parsing stops at the first error instead of recovering.
 */
using System.IO;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    public class ThrowingErrorListener : BaseErrorListener, IAntlrErrorListener<int>
    {
        /// <summary>
        /// Lexer errors arrive with the offending symbol as an int; the IToken overload below
        /// serves the parser.
        /// </summary>
        public void SyntaxError(TextWriter output, IRecognizer recognizer, int offendingSymbol, int line,
            int charPositionInLine, string msg, RecognitionException e)
        {
            this.CancelParse(line, charPositionInLine, msg);
        }

        public override void SyntaxError(TextWriter output, IRecognizer recognizer, IToken offendingSymbol, int line,
            int charPositionInLine, string msg, RecognitionException e)
        {
            this.CancelParse(line, charPositionInLine, msg);
        }

        private void CancelParse(int line, int charPositionInLine, string msg)
        {
            throw new ParseCanceledException($"Error parsing, location: {line}:{charPositionInLine}, {msg}");
        }
    }
}
