/*
 * Read-only contract for an identity provider exchange result, except User, which is settable so a
 * user can be attached afterwards.
 */
using Pelravel.Responder.Infrastructure.Identity.User;
using System;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc
{
    public interface IOidcResult
    {
        string AccessToken { get; }
        string RefreshToken { get; }
        string IdentityToken { get; }

        IUser User { get; set; }
        DateTimeOffset AccessTokenExpiration { get; }

        bool IsCancelled { get; }
        bool IsError { get; }
        string Error { get;  }
        ResultErrorType ErrorType { get; }

        /// <summary>
        /// The shown helpers set Failure or Exception, and cancellation sets no category.
        /// </summary>
        public enum ResultErrorType
        {
            Failure,
            Exception,
            CommsError
        }
    }
}
