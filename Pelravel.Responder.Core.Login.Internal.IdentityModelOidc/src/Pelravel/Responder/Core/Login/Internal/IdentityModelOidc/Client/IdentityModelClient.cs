/*
 * Runs interactive OIDC login, token refresh and logout on top of IdentityModel's OidcClient, and
 * translates its results into the application's own login and refresh result types. A single
 * OidcClientOptions object is built at construction and shared by every call. AuthenticateAsync
 * fills in its Browser and RedirectUri from a freshly created browser before calling LoginAsync,
 * and the OidcClient is created lazily from that same object. Refresh sends the stored refresh
 * token, then rebuilds the user from either a new identity token or the userinfo endpoint. Login
 * and refresh failures are logged and returned as error results, while LogoutAsync lets exceptions
 * reach the caller.
 */
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Results;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client.Browser;
using Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Logout;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using System.Net.Http;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using OidcClient = IdentityModel.OidcClient.OidcClient;

namespace Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client;

public class IdentityModelClient : IOidcClient
{
    private readonly ILogoutClient _logoutClient;
    private readonly IOidcBrowserFactory _browserFactory;
    private readonly OidcClientOptions _options;
    private readonly ILogger<IdentityModelClient> _logger;

    /// <summary>
    /// Holds the browser for the call in progress; SetupOptionsForRedirect reads it, so
    /// AuthenticateAsync must assign it first.
    /// </summary>
    private IOidcBrowser? _browser;

    /// <summary>
    /// Built on first access from _options, the same object that SetupOptionsForRedirect writes the
    /// browser and redirect URI into.
    /// </summary>
    private OidcClient Client => _oidcClient ??= new OidcClient(_options);
    
    private OidcClient? _oidcClient = null;

    /// <summary>
    /// Also created lazily, and used only to read the user from an identity token returned by a
    /// refresh.
    /// </summary>
    private NoValidationIdentityTokenValidator IdentityTokenValidator => _identityTokenValidator ??= new NoValidationIdentityTokenValidator();

    private NoValidationIdentityTokenValidator? _identityTokenValidator = null;

    public IdentityModelClient(IBaseAddressSource baseAddressSource,
        IOptions<OidcSettings> oidcSettings,
        IOidcBrowserFactory browserFactory,
        ILogoutClient logoutClient, 
        ILogger<IdentityModelClient> logger,
        HttpClient httpClient) :
        this(CreateInitialOptions(baseAddressSource, oidcSettings.Value, httpClient), browserFactory, logger)
    {
        _logoutClient = logoutClient;
    }
    
    protected IdentityModelClient(
        OidcClientOptions options,
        IOidcBrowserFactory browserFactory,
        ILogger<IdentityModelClient> logger)
    {
        _options = options;
        _browserFactory = browserFactory;
        _logger = logger;
    }
    
    /// <summary>
    /// Authority is the base address registered for IOidcClient, and HttpClientFactory returns the
    /// one injected HttpClient for every request. FilterClaims false keeps all claims, LoadProfile
    /// true has OidcClient load userinfo after login, no access token hash is required, and
    /// discovery is not refetched for each login. ClockSkew comes from settings and is reused by
    /// the authentication time check.
    /// </summary>
    private static OidcClientOptions CreateInitialOptions(IBaseAddressSource baseAddressSource, OidcSettings settings, HttpClient httpClient)
    {
        return new OidcClientOptions
        {
            Authority = baseAddressSource.GetBaseAddressString<IOidcClient>(),
            ClientId = settings.ClientId,
            Scope = settings.Scopes,
            FilterClaims = false,
            LoadProfile = true,
            Policy = new Policy
            {
                RequireAccessTokenHash = false
            },
            RefreshDiscoveryDocumentForLogin = false,
            ClockSkew = settings.MaxClockSkewPeriod,
            HttpClientFactory = _ => httpClient
        };
    }
    
    /// <summary>
    /// Authenticates asynchronously.
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    public async Task<IOidcLoginResult> AuthenticateAsync(IOidcAuthenticationParameters parameters, CancellationToken cancellationToken)
    {
        try
        {
            // A new browser for each login; it is disposed by the await using when the try block
            // exits, whether it returns or throws.
            _browser = _browserFactory.Create(parameters.BrowserType);
            await using var _ = _browser;

            // The redirect URI comes from the browser and must be in _options before LoginAsync
            // builds the authorize request.
            var redirectUri = await _browser.PrepareRedirectAsync();
            SetupOptionsForRedirect(redirectUri);

            var request = ToIdentityModelLoginRequest(parameters);
            var loginResult = await Client.LoginAsync(request, cancellationToken);
            // The token is passed on so that a cancellation during login is reported as a
            // cancellation, not as a failure.
            return ToOidcLoginResult(loginResult, parameters, cancellationToken);
        }
        catch (InvalidOperationException exception) when (HasInnerRequestError(exception))
        {
            _logger.LogError(exception, "Invalid operation while authenticating");
            return new OidcLoginResult
            {
                IsError = true,
                ErrorType = IOidcResult.ResultErrorType.CommsError
            };
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unexpected error authenticating");
            return new OidcLoginResult().FromException(exception);
        }
    }

    private bool HasInnerRequestError(InvalidOperationException ex)
    {
        return ex.InnerException is HttpRequestException;
    }

    private LoginRequest ToIdentityModelLoginRequest(IOidcAuthenticationParameters parameters)
    {
        // RequestParameters travel as front-channel extra parameters, which are added to the
        // authorize request sent through the browser.
        return new LoginRequest
        {
            FrontChannelExtraParameters = new Parameters(parameters.RequestParameters)
        };
    }

    private void SetupOptionsForRedirect(Uri redirectUri)
    {
        // The null-forgiving operator relies on AuthenticateAsync having assigned _browser just
        // before; AbsoluteUri gives the full escaped URI string.
        _options.Browser = new IdentityModelBrowser(_browser!);
        _options.RedirectUri = redirectUri.AbsoluteUri;
    }

    /// <summary>
    /// Refreshes the tokens asynchronously.
    /// </summary>
    /// <param name="existingTokens">The existing tokens.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    public async Task<IOidcRefreshResult> RefreshTokensAsync(IUserTokens existingTokens, CancellationToken cancellationToken)
    {
        try
        {
            // Only the refresh token from existingTokens is sent.
            var refreshResult = await Client.RefreshTokenAsync(existingTokens.RefreshToken, cancellationToken: cancellationToken);
            return await ToOidcRefreshResultAsync(refreshResult, cancellationToken);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Unexpected error refreshing tokens");
            return new OidcRefreshResult().FromException(exception);
        }
    }

    public async Task LogoutAsync(BrowserType browserType, CancellationToken cancellationToken)
    {
        // A browser is created and disposed per logout, and errors from the logout client
        // propagate to the caller.
        _browser = _browserFactory.Create(browserType);
        await using var _ = _browser;
        
        await _logoutClient.LogoutAsync(_browser, cancellationToken);
    }

    private IOidcLoginResult ToOidcLoginResult(LoginResult loginResult, IOidcAuthenticationParameters parameters, CancellationToken cancellationToken)
    {
        // Cancellation takes priority: either a requested token or an error whose code is exactly
        // "UserCancel" produces a cancelled result.
        if (cancellationToken.IsCancellationRequested || (loginResult != null && loginResult.IsError && loginResult.Error == "UserCancel"))
        {
            return new OidcLoginResult().FromCancellation();
        }

        if (loginResult.IsError)
        {
            _logger.LogWarning("OidcClient returned error login result {Error}: {ErrorDescription}", loginResult.Error, loginResult.ErrorDescription);
            return new OidcLoginResult().FromFailure(loginResult.ErrorDescription);
        }

        // The check is delegated to the parameters, using the clock skew from the options; failure
        // is reported as an authentication time too old for MaxAge, even though tokens were
        // issued.
        if (!parameters.IsAuthenticationTimeValid(loginResult.AuthenticationTime, Client.Options.ClockSkew))
        {
            _logger.LogWarning("Invalid authentication time {authenticationTime} for max age {maxAge}", loginResult.AuthenticationTime, parameters.MaxAge);
            return new OidcLoginResult().FromFailure("Authentication time too old");
        }

        // Only the claim types are logged, not their values.
        _logger.LogInformation("OidcClient returned successful login result AuthenticationTime={AuthenticationTime}, AccessTokenExpiration={AccessTokenExpiration}, Claims={Claims}",
            loginResult.AuthenticationTime, loginResult.AccessTokenExpiration, loginResult.User?.Claims.Select(c => c.Type));
        // AuthenticationTime falls back to the current local time when the server reports none.
        return new OidcLoginResult
        {
            IsCancelled = false,
            IsError = false,
            AccessToken = loginResult.AccessToken,
            RefreshToken = loginResult.RefreshToken,
            IdentityToken = loginResult.IdentityToken,
            AccessTokenExpiration = loginResult.AccessTokenExpiration,
            AuthenticationTime = loginResult.AuthenticationTime ?? DateTimeOffset.Now,
            User = new OidcUser(loginResult.User)
        };
    }
    
    private async Task<IOidcRefreshResult> ToOidcRefreshResultAsync(RefreshTokenResult refreshResult, CancellationToken cancellationToken)
    {
        // Checked first, so a refresh that finished after cancellation is still reported as
        // cancelled.
        if (cancellationToken.IsCancellationRequested)
        {
            return new OidcRefreshResult().FromCancellation();
        }

        if (refreshResult.IsError)
        {
            _logger.LogWarning("OidcClient returned error refresh result {Error}: {ErrorDescription}", refreshResult.Error, refreshResult.ErrorDescription);
            return new OidcRefreshResult().FromFailure(refreshResult.ErrorDescription);
        }

        _logger.LogInformation("OidcClient returned successful refresh result AccessTokenExpiration={AccessTokenExpiration}", refreshResult.AccessTokenExpiration);
        
        // With a new identity token, the user comes from validating it against the shared options;
        // otherwise the new access token is used to read claims from userinfo.
        OidcUser? user;
        if (refreshResult.IdentityToken is { } identityToken)
        {
            var tokenValidationResult = await IdentityTokenValidator.ValidateAsync(identityToken, _options, cancellationToken);
            if (tokenValidationResult.IsError)
            {
                _logger.LogWarning("OidcClient returned error validating refresh identity token {Error}: {ErrorDescription}", tokenValidationResult.Error, tokenValidationResult.ErrorDescription);
                return new OidcRefreshResult().FromFailure(tokenValidationResult.ErrorDescription);
            }
            
            user = new OidcUser(tokenValidationResult.User);
        }
        else
        {
            // Ping AM doesn't currently return new identity token on refresh
            var result = await Client.GetUserInfoAsync(refreshResult.AccessToken, cancellationToken);
            if (result.IsError)
            {
                _logger.LogWarning("OidcClient returned error fetching user info on refresh {Error}", result.Error);
                // Userinfo results give only an error code here, so that code is used as the
                // failure message.
                return new OidcRefreshResult().FromFailure(result.Error);
            }
            
            user = new OidcUser(result.Claims);
        }
        
        // IdentityToken stays null when the refresh returned none, even though User was filled
        // from userinfo.
        return new OidcRefreshResult
        {
            IsCancelled = false,
            IsError = false,
            AccessToken =  refreshResult.AccessToken,
            RefreshToken = refreshResult.RefreshToken,
            IdentityToken = refreshResult.IdentityToken,
            AccessTokenExpiration = refreshResult.AccessTokenExpiration,
            User = user
        };
    }
}
