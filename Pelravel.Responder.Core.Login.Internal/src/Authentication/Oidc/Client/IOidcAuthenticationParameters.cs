/*
 * Contract for one sign-in request: the browser type, extra request parameters, the max_age limit,
 * and a check that a reported authentication time honours that limit.
 */
using Pelravel.Responder.Core.Preferences.Models;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client
{
    public interface IOidcAuthenticationParameters
    {
        BrowserType BrowserType { get; }
        Dictionary<string, string> RequestParameters { get; }
        TimeSpan? MaxAge { get; }
        bool IsAuthenticationTimeValid(DateTimeOffset? authenticationTime, TimeSpan maxClockSkew);
    }
}
