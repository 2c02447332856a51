/*
 * Sign-in result contract that adds the time the user authenticated.
 */
using System;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc
{
    public interface IOidcLoginResult : IOidcResult
    {
        DateTimeOffset AuthenticationTime { get; }
    }
}
