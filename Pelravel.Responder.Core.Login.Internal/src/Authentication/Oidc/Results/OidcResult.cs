/*
 * Mutable carrier for one identity provider exchange: the issued tokens, the user, the access
 * token expiry, and whether it failed or was cancelled, with an error category.
 */
using Pelravel.Responder.Infrastructure.Identity.User;
using System;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results
{
    public class OidcResult : IOidcResult
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string IdentityToken { get; set; }
        public IUser User { get; set; }
        public DateTimeOffset AccessTokenExpiration { get; set; }

        public bool IsError { get; set; }
        public bool IsCancelled { get; set; }
        public string Error { get; set; }
        public IOidcResult.ResultErrorType ErrorType { get; set; }
    }
}
