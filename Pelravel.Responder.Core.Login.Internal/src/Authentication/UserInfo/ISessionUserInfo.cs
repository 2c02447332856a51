/*
 * Contract for the signed-in session's user and tokens. A session is initialized either from a
 * browser sign-in result or from a PIN unlock, and a later browser sign-in can update it. It hands
 * out the tokens, can invalidate them, and exposes the current identity token.
 */
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;
using Pelravel.Responder.Infrastructure.Comms.Identity;

using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo
{
    public interface ISessionUserInfo
    {
        string CurrentIdentityToken { get; }

        void InitializeFromOidcLogin(IOidcLoginResult loginResult, CancellationToken cancellationToken);
        void InitializeFromPinLogin();
        Task UpdateFromOidcLoginAsync(IOidcLoginResult loginResult, CancellationToken cancellationToken);
        Task<IUserTokens> GetTokensAsync(CancellationToken cancellationToken);
        Task InvalidateTokensAsync(CancellationToken cancellationToken);
        Task ActivateAsync();
        Task OnSessionStartedAsync();
    }
}
