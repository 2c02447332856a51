/*
 * Contracts for the sign-in browser, which prepares the redirect address, opens the sign-in
 * address and reports back through a redirect handler, and is created per browser type.
 */
using Pelravel.Responder.Core.Preferences.Models;

using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser
{
    public interface IOidcBrowser : IAsyncDisposable
    {
        bool ShouldRedirectLogout { get; }

        Task<Uri> PrepareRedirectAsync();
        void Open(Uri authenticationUri, IOidcRedirectHandler redirectHandler);
    }

    public interface IOidcBrowserFactory
    {
        IOidcBrowser Create(BrowserType browserType);
    }
}
