/*
 * Stores a copy of a user's tokens: the correlation id, the access and refresh tokens, the
 * access-token expiry, the authentication time and the time received.
 */
using Pelravel.Responder.Infrastructure.Comms.Identity;

namespace Pelravel.Responder.Core.Login.Internal.Models.Tokens;

public class SavedUserTokens
{
    public SavedUserTokens()
    {
    }

    public SavedUserTokens(IUserTokens tokens)
    {
        CorrelationId = tokens.CorrelationId;
        AccessToken = tokens.AccessToken;
        RefreshToken = tokens.RefreshToken;
        AccessTokenExpiration = tokens.AccessTokenExpiration;
        AuthenticationTime = tokens.AuthenticationTime;
        ReceivedTime = tokens.ReceivedTime;
    }

    /// <summary>
    /// Version 1 records lack this value and ReceivedTime; UserTokensRepository.UpgradeV1 fills
    /// both.
    /// </summary>
    public string CorrelationId { get; set; }

    public string AccessToken { get; set; }

    public string RefreshToken { get; set; }

    public DateTimeOffset AccessTokenExpiration { get; set; }

    public DateTimeOffset AuthenticationTime { get; set; }

    public DateTimeOffset ReceivedTime { get; set; }
}
