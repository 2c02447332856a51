/*
 * A mutable storage shape for a user's tokens, copied field by field from the OIDC tokens so that
 * UserTokensRepository can persist it.
 */
using Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo;

namespace Pelravel.Responder.Core.Login.Internal.Models.Tokens;

public class SavedUserTokens
{
    /// <summary>
    /// Leaves AccessToken and RefreshToken null despite their non-null declarations, so whoever
    /// fills the object must set both.
    /// </summary>
    public SavedUserTokens()
    {
    }

    public SavedUserTokens(OidcUserTokens tokens)
    {
        CorrelationId = tokens.CorrelationId;
        AccessToken = tokens.AccessToken;
        RefreshToken = tokens.RefreshToken;
        IdentityToken = tokens.IdentityToken;
        AccessTokenExpiration = tokens.AccessTokenExpiration;
        AuthenticationTime = tokens.AuthenticationTime;
        ReceivedTime = tokens.ReceivedTime;
    }

    /// <summary>
    /// Null on records stored at version 1 until UpgradeV1 assigns one.
    /// </summary>
    public string? CorrelationId { get; set; }
    public string AccessToken { get; set; } = null!;
    public string RefreshToken { get; set; } = null!;
    public string? IdentityToken { get; set; }
    public DateTimeOffset AccessTokenExpiration { get; set; }
    public DateTimeOffset AuthenticationTime { get; set; }
    public DateTimeOffset ReceivedTime { get; set; }
}
