using Pelravel.Responder.Infrastructure.Comms.Identity;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo;

/// <summary>
/// Source for current session user information
/// </summary>
public interface ISessionUserInfo
{
    void InitializeFromOidcLogin(
        Oidc.IOidcLoginResult loginResult,
        CancellationToken cancellationToken
    );

    void InitializeFromPinLogin(); 
    
    /// <summary>
    /// Updates the live tokens and user info
    /// </summary>
    Task UpdateFromOidcLoginAsync(
        Oidc.IOidcLoginResult loginResult,
        CancellationToken cancellationToken
    );
    
    Task<IUserTokens?> GetTokensAsync(CancellationToken cancellationToken);

    Task InvalidateTokensAsync(CancellationToken cancellationToken);
    
    Task ActivateAsync();

    Task OnSessionStartedAsync();
}
