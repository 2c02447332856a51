/*
 * Signals that text could not become an expression or path. It is thrown by the expression factory
 * and by the expression builder.
 */
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    public class ExpressionParseException : Exception
    {
        public ExpressionParseException()
        {
        }

        public ExpressionParseException(string message) : base(message)
        {
        }

        public ExpressionParseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
