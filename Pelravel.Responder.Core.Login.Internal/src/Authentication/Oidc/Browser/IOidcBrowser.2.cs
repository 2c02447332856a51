/*
 * Browser used for OIDC sign-in: it prepares a redirect URI, opens an authentication URI reporting
 * back to a redirect handler, and is disposed asynchronously.
 */
namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;

public interface IOidcBrowser : IAsyncDisposable
{
    bool ShouldRedirectLogout { get; }

    Task<Uri> PrepareRedirectAsync();

    void Open(Uri authenticationUri, IOidcRedirectHandler redirectHandler);
}
