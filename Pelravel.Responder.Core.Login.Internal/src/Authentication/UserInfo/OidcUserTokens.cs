/*
 * Holds an immutable set of OIDC tokens for one sign-in, built from a fresh login result, from
 * saved tokens, from a refresh result, or as an invalidated copy. Only the authentication-failed
 * flag can change after construction. Validity depends on that flag and on the expiration shifted
 * by a configured offset. Each new set except one restored from storage gets a fresh correlation
 * id. The original authentication time is carried forward through refreshes and invalidation.
 */
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Login.Internal.Models.Tokens;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo;

public class OidcUserTokens : IUserTokens
{
    private readonly object _lock = new object();
    private readonly IOptions<OidcSettings> _oidcSettingsOptions;

    private bool _authenticationFailed;

    public OidcUserTokens(IOptions<OidcSettings> oidcSettingsOptions, IOidcLoginResult loginResult)
        : this(oidcSettingsOptions)
    {
        CorrelationId = Guid.NewGuid().ToString();
        RefreshToken = loginResult.RefreshToken;
        AccessToken = loginResult.AccessToken;
        IdentityToken = loginResult.IdentityToken;
        AccessTokenExpiration = loginResult.AccessTokenExpiration;
        AuthenticationTime = loginResult.AuthenticationTime;
        // For a fresh login, the received time is the moment of authentication.
        ReceivedTime = AuthenticationTime;
    }

    public OidcUserTokens(IOptions<OidcSettings> oidcSettingsOptions, SavedUserTokens saved) : this(oidcSettingsOptions)
    {
        // Restoring keeps the saved correlation id and received time, so the restored set matches
        // the one that was stored.
        CorrelationId = saved.CorrelationId;
        RefreshToken = saved.RefreshToken;
        AccessToken = saved.AccessToken;
        IdentityToken = saved.IdentityToken;
        AccessTokenExpiration = saved.AccessTokenExpiration;
        AuthenticationTime = saved.AuthenticationTime;
        ReceivedTime = saved.ReceivedTime;
    }

    private OidcUserTokens(OidcUserTokens previous, IOidcRefreshResult refreshResult)
        : this(previous._oidcSettingsOptions)
    {
        CorrelationId = Guid.NewGuid().ToString();
        RefreshToken = refreshResult.RefreshToken;
        AccessToken = refreshResult.AccessToken;
        // A refresh may omit the identity token, in which case the previous one is kept. The
        // authentication time also stays, because a refresh is not a new sign-in.
        IdentityToken = refreshResult.IdentityToken ?? previous.IdentityToken;
        AccessTokenExpiration = refreshResult.AccessTokenExpiration;
        AuthenticationTime = previous.AuthenticationTime;
        ReceivedTime = DateTimeOffset.Now;
    }

    private OidcUserTokens(OidcUserTokens previous) : this(previous._oidcSettingsOptions)
    {
        CorrelationId = Guid.NewGuid().ToString();
        // The invalidated set has no refresh token, so HasRefresh is false. Its expiration moves
        // back to the original authentication time, so the effective expiration becomes that time
        // plus the configured offset.
        RefreshToken = null;
        AccessToken = "expired";
        IdentityToken = previous.IdentityToken;
        AccessTokenExpiration = previous.AuthenticationTime;
        AuthenticationTime = previous.AuthenticationTime;
        ReceivedTime = DateTimeOffset.Now;
    }

    private OidcUserTokens(IOptions<OidcSettings> oidcSettingsOptions)
    {
        _oidcSettingsOptions = oidcSettingsOptions;
    }

    public string CorrelationId { get; }
    public string AccessToken { get; }
    public string? RefreshToken { get; }
    public string? IdentityToken { get; }
    public DateTimeOffset AccessTokenExpiration { get; }
    public DateTimeOffset AuthenticationTime { get; }
    public DateTimeOffset ReceivedTime { get; }
    public bool AuthenticationFailed
    {
        get
        {
            lock (_lock)
            {
                return _authenticationFailed;
            }
        }
        set
        {
            lock (_lock)
            {
                _authenticationFailed = value;
            }
        }
    }

    public bool HasRefresh => !string.IsNullOrEmpty(RefreshToken);

    /// <summary>
    /// Access counts as valid only while no failure has been reported and the effective expiration
    /// is still ahead.
    /// </summary>
    public bool IsAccessValid => !AuthenticationFailed && EffectiveAccessTokenExpiration.IsFuture();

    public DateTimeOffset EffectiveAccessTokenExpiration
    {
        get
        {
            try
            {
                // The offset shifts the expiration used for validity. For example, an expiry of
                // 10:00 with an offset of −5 minutes gives 09:55, so the tokens count as expired
                // five minutes early. If the sum leaves the DateTimeOffset range, the addition
                // throws and the raw expiration is used instead.
                return AccessTokenExpiration + Settings.AccessTokenRefreshOffsetPeriod;
            }
            catch (ArgumentOutOfRangeException)
            {
                return AccessTokenExpiration;
            }
        }
    }

    private OidcSettings Settings => _oidcSettingsOptions.Value;

    public void NotifyAuthenticationFailure()
    {
        // Only the flag changes; the token values stay as they are, but IsAccessValid reads false
        // from now on.
        AuthenticationFailed = true;
    }

    public OidcUserTokens CreateRefreshedTokens(IOidcRefreshResult refreshResult)
    {
        // Returns a new instance and leaves this one unchanged.
        return new OidcUserTokens(this, refreshResult);
    }

    public OidcUserTokens CreateInvalidatedTokens()
    {
        return new OidcUserTokens(this);
    }
}
