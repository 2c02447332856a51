using System.Net.Http.Headers;

namespace Pelravel.Responder.Infrastructure.Comms.Identity;

/// <summary>
/// Represents the tokens obtained after user logs in. It is an abstraction to be specialized for each STS type.
/// </summary>
public interface IUserTokens
{
    /// <summary>
    /// Gets a value indicating the correlation identifier, which should be unique per login session.
    /// </summary>
    string CorrelationId { get; }

    /// <summary>
    /// Gets the access token.
    /// </summary>
    string AccessToken { get; }

    /// <summary>
    /// Gets the refresh token.
    /// </summary>
    string RefreshToken { get; }

    /// <summary>
    /// Gets the access token expiration, referential is ReceivedTime.
    /// </summary>
    DateTimeOffset AccessTokenExpiration { get; }

    /// <summary>
    /// Gets the authentication time.
    /// </summary>
    DateTimeOffset AuthenticationTime { get; }

    /// <summary>
    /// Gets the time the tokens were received.
    /// </summary>
    DateTimeOffset ReceivedTime { get; }

    /// <summary>
    /// Gets a value indicating whether the tokens have a refresh token.
    /// </summary>
    bool HasRefresh { get; }

    /// <summary>
    /// Gets a value indicating whether the access token is valid (not expired).
    /// </summary>
    bool IsAccessValid { get; }

    /// <summary>
    /// Gets the effective access token expiration, which is the actual time when the token will expire.
    /// </summary>
    DateTimeOffset EffectiveAccessTokenExpiration { get; }

    /// <summary>
    /// Gets a value indicating whether authentication has failed.
    /// </summary>
    bool AuthenticationFailed { get; }

    /// <summary>
    /// Notifies the tokens that authentication has failed.
    /// This method is called from the TokensAuthenticationHandler authentication handler.
    /// </summary>
    void NotifyAuthenticationFailure();
}
