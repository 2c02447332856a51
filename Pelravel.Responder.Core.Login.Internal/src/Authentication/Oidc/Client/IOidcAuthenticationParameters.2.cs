/*
 * Per-request OIDC sign-in settings: the target browser, extra query parameters, an optional
 * maximum age, and a check that a reported authentication time still meets that age.
 */
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;

public interface IOidcAuthenticationParameters
{
    BrowserType BrowserType { get; }

    Dictionary<string, string?> RequestParameters { get; }

    TimeSpan? MaxAge { get; }

    bool IsAuthenticationTimeValid(DateTimeOffset? authenticationTime, TimeSpan maxClockSkew);
}
