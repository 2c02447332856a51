/*
 * Contract for the client that performs the identity provider exchanges: sign-in with prepared
 * request parameters, token refresh from existing tokens, and logout through a browser type, each
 * one cancellable.
 */
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client
{
    public interface IOidcClient
    {
        Task<IOidcLoginResult> AuthenticateAsync(IOidcAuthenticationParameters parameters, CancellationToken cancellationToken);
        Task<IOidcRefreshResult> RefreshTokensAsync(IUserTokens existingTokens, CancellationToken cancellationToken);
        Task LogoutAsync(BrowserType browserType, CancellationToken cancellationToken);
    }
}
