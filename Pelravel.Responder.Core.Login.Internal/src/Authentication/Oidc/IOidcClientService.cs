/*
 * Contract for the service that runs browser sign-in with a force flag and an identity token hint,
 * refreshes existing tokens, and logs out, each one cancellable.
 */
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Comms.Identity;

using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc
{
    public interface IOidcClientService
    {
        Task<IOidcLoginResult> AuthenticateAsync(BrowserType browserType, bool forceAuthentication, string idTokenHint, CancellationToken cancellationToken);
        Task<IOidcRefreshResult> RefreshTokensAsync(IUserTokens existingTokens, CancellationToken cancellationToken);
        Task LogoutAsync(BrowserType browserType, CancellationToken cancellationToken);
    }
}
