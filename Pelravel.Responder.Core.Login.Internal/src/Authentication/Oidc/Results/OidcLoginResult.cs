/*
 * Login result that also records when the user authenticated.
 */
using System;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results
{
    public class OidcLoginResult : OidcResult, IOidcLoginResult
    {
        public DateTimeOffset AuthenticationTime { get; set; }
    }
}
