using Pelravel.Responder.Infrastructure.Util.Exceptions;
using System;

namespace Pelravel.Responder.Infrastructure.Util.Security
{
    /// <summary>
    /// Exception class for security related errors.
    /// </summary>
    public class ResponderSecurityException : ResponderException
    {
        /// <summary>
        /// Default public constructor.
        /// </summary>
        /// <param name="message"></param>
        public ResponderSecurityException(string message) : base(message)
        {

        }
    }
}
