/*
 * Holds one set of OIDC tokens for a signed-in user, built from an initial login, from saved
 * storage, or from an earlier set. Apart from a lock-guarded authentication-failed flag, an
 * instance never changes after construction; refreshing or invalidating returns a new instance
 * instead. Validity combines that flag with an expiry shifted by a configured offset.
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
    private readonly IOptions<OidcSettings> _oidcSettingsOptions;
    private readonly object _lock = new object();

    /// <summary>
    /// Set when a server rejects these tokens; once set it is never cleared, and only a new
    /// instance starts with it clear.
    /// </summary>
    private bool _authenticationFailed;

    //initial login
    public OidcUserTokens(IOptions<OidcSettings> oidcSettingsOptions, IOidcLoginResult loginResult)
        : this(oidcSettingsOptions)
    {
        // Each token set built from a login, refresh or invalidation gets a fresh correlation id;
        // only tokens loaded from storage keep their saved one.
        CorrelationId = Guid.NewGuid().ToString();
        RefreshToken = loginResult.RefreshToken;
        AccessToken = loginResult.AccessToken!;
        AccessTokenExpiration = loginResult.AccessTokenExpiration;

        AuthenticationTime = loginResult.AuthenticationTime;
        ReceivedTime = AuthenticationTime;
    }

    //loaded from storage
    public OidcUserTokens(IOptions<OidcSettings> oidcSettingsOptions, SavedUserTokens saved)
        : this(oidcSettingsOptions)
    {
        CorrelationId = saved.CorrelationId;
        RefreshToken = saved.RefreshToken;
        AccessToken = saved.AccessToken;
        AccessTokenExpiration = saved.AccessTokenExpiration;

        AuthenticationTime = saved.AuthenticationTime;
        // Keeps the saved receive time so the token's age survives a restart.
        ReceivedTime = saved.ReceivedTime;
    }

    //refresh
    private OidcUserTokens(OidcUserTokens previous, IOidcRefreshResult refreshResult)
        : this(previous._oidcSettingsOptions)
    {
        CorrelationId = Guid.NewGuid().ToString();
        RefreshToken = refreshResult.RefreshToken;
        AccessToken = refreshResult.AccessToken!;
        AccessTokenExpiration = refreshResult.AccessTokenExpiration;

        // A refresh keeps the original authentication time but records now as the receive time.
        AuthenticationTime = previous.AuthenticationTime;
        ReceivedTime = DateTimeOffset.Now;
    }

    //invalidate
    private OidcUserTokens(OidcUserTokens previous)
        : this(previous._oidcSettingsOptions)
    {
        CorrelationId = Guid.NewGuid().ToString();
        // Dropping the refresh token makes HasRefresh false, and the expiry is moved back to the
        // original authentication time, which has already passed.
        RefreshToken = null;
        AccessToken = "expired";
        AccessTokenExpiration = previous.AuthenticationTime;

        AuthenticationTime = previous.AuthenticationTime;
        ReceivedTime = DateTimeOffset.Now;
    }

    /// <summary>
    /// Shared by every other constructor so the options are stored in one place.
    /// </summary>
    private OidcUserTokens(IOptions<OidcSettings> oidcSettingsOptions)
    {
        _oidcSettingsOptions = oidcSettingsOptions;
    }

    public string? CorrelationId { get; }
    public string? AccessToken { get; }
    public string? RefreshToken { get; }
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
    /// This will account for the access token expired or a failed authentication
    /// </summary>
    public bool IsAccessValid => !AuthenticationFailed && EffectiveAccessTokenExpiration.IsFuture();

    //tries to account for time drift
    public DateTimeOffset EffectiveAccessTokenExpiration
    {
        get
        {
            try
            {
                // Settings are read on each call. With an offset of minus one minute, an expiry of
                // 10:00 becomes effective at 09:59. If the sum falls outside the DateTimeOffset
                // range, the addition throws and the unshifted expiry is used.
                return AccessTokenExpiration + Settings.AccessTokenRefreshOffsetPeriod;
            }
            catch (ArgumentOutOfRangeException)
            {
                return AccessTokenExpiration;
            }
        }
    }

    private OidcSettings Settings => _oidcSettingsOptions.Value;

    /// <summary>
    /// Only marks this instance, so IsAccessValid turns false while the expiry and refresh token
    /// stay as they were.
    /// </summary>
    public void NotifyAuthenticationFailure()
    {
        AuthenticationFailed = true;
    }

    public OidcUserTokens CreateRefreshedTokens(IOidcRefreshResult refreshResult)
    {
        return new OidcUserTokens(this, refreshResult);
    }

    public OidcUserTokens CreateInvalidatedTokens()
    {
        return new OidcUserTokens(this);
    }
}
