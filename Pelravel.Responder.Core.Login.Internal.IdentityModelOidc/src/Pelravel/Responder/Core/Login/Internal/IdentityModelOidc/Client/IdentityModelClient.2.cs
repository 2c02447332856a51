/*
 * Runs OIDC login, token refresh and logout on top of IdentityModel's OidcClient and maps its
 * results into the app's own result types. Options are built once from the configured base address
 * and OidcSettings. Before each login, a browser is created, asked for a redirect URI, and
 * installed into those options, and only then is LoginAsync called. The OidcClient is created
 * lazily and then reused for every call. _browser holds whichever browser the most recent login or
 * logout created. Logout is handed to ILogoutClient using a browser of the requested type.
 */
using IdentityModel.Client;
using IdentityModel.OidcClient;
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

namespace Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client;

public class IdentityModelClient : IOidcClient
{
    private readonly ILogoutClient _logoutClient;
    private readonly IOidcBrowserFactory _browserFactory;
    private readonly OidcClientOptions _options;
    private readonly ILogger<IdentityModelClient> _logger;

    /// <summary>
    /// AuthenticateAsync sets this before SetupOptionsForRedirect reads it. LogoutAsync also
    /// overwrites it, and it is disposed at the end of each of those calls.
    /// </summary>
    private IOidcBrowser? _browser;
    private OidcClient? _client;

    /// <summary>
    /// The client is built on first use and then reused. Later logins change _options in place
    /// through SetupOptionsForRedirect rather than building a new client.
    /// </summary>
    private OidcClient Client => _client ??= new OidcClient(_options);

    public IdentityModelClient(
        IBaseAddressSource baseAddressSource,
        IOptions<OidcSettings> oidcSettings,
        IOidcBrowserFactory browserFactory,
        ILogoutClient logoutClient,
        ILogger<IdentityModelClient> logger) :
        this(CreateInitialOptions(baseAddressSource, oidcSettings.Value), browserFactory, logger)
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

    private static OidcClientOptions CreateInitialOptions(
        IBaseAddressSource baseAddressSource,
        OidcSettings settings)
    {
        // The authority is the base address registered for IOidcClient. FilterClaims = false keeps
        // every claim from the tokens, and LoadProfile = true has the library also fetch user info
        // after login.
        return new OidcClientOptions
        {
            Authority = baseAddressSource.GetBaseAddressString<IOidcClient>(),
            ClientId = settings.ClientId,
            Scope = settings.Scopes,
            FilterClaims = false,
            LoadProfile = true,
            Policy = new Policy
            {
                // Because we are using PKCE with a code challenge actually sent
                // we don't need to worry about this.
                RequireAccessTokenHash = false,
            },
            // Disabling this since our Authority has both http and https, but just http in the discovery doc
            RefreshDiscoveryDocumentForLogin = false,
            ClockSkew = settings.MaxClockSkewPeriod,
            DisablePushedAuthorization = settings.DisablePushedAuthorization,
        };
    }

    /// <summary>
    /// The steps must run in this order: the browser has to supply its redirect URI, and that URI
    /// has to be placed in the options, before LoginAsync builds the authorize request. Errors come
    /// back as results; only the logging differs between the two catch blocks.
    /// </summary>
    public async Task<IOidcLoginResult> AuthenticateAsync(
        IOidcAuthenticationParameters parameters,
        CancellationToken cancellationToken)
    {
        try
        {
            _browser = _browserFactory.Create(parameters.BrowserType);
            // The browser is disposed when this block ends, whether it ends by return or by throw,
            // and this happens after ToOidcLoginResult has already run.
            await using (_browser)
            {
                var redirectUri = await _browser.PrepareRedirectAsync();

                SetupOptionsForRedirect(redirectUri);

                var loginRequest = ToIdentityModelLoginRequest(parameters);

                var loginResult = await Client.LoginAsync(loginRequest, cancellationToken);

                return ToOidcLoginResult(loginResult, parameters, cancellationToken);
            }
        }
        catch (InvalidOperationException ex) when (HasInnerRequestError(ex))
        {
            // Thrown because of added tcs handling.
            // We have no way to check whether the operation is actually cancelled or faulted, so we just assume it's the inner exception
            _logger.LogError(ex, "Invalid operation while authenticating");
            // Only an InvalidOperationException whose direct inner exception is an
            // HttpRequestException reaches this branch. It is reported as a client-side error and
            // carries no message.
            return new OidcLoginResult { IsError = true, ErrorType = IOidcResult.ResultErrorType.Client };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unexpected error authenticating");
            return new OidcLoginResult().FromException(ex);
        }
    }

    private bool HasInnerRequestError(InvalidOperationException ex)
    {
        return ex.InnerException is HttpRequestException;
    }

    private LoginRequest ToIdentityModelLoginRequest(IOidcAuthenticationParameters parameters)
    {
        // RequestParameters become extra front-channel parameters, which means they are added to
        // the authorize URL that the browser opens.
        return new LoginRequest
        {
            FrontChannelExtraParameters = new Parameters(parameters.RequestParameters)
        };
    }

    private void SetupOptionsForRedirect(Uri redirectUri)
    {
        // This relies on AuthenticateAsync having just assigned _browser. The login browser and
        // the redirect URI are both replaced on every login.
        _options.Browser = new IdentityModelBrowser(_browser!);
        _options.RedirectUri = redirectUri.AbsoluteUri;
    }

    public async Task<IOidcRefreshResult> RefreshTokensAsync(
        IUserTokens existingTokens,
        CancellationToken cancellationToken)
    {
        try
        {
            // Refresh needs no browser, but it shares the lazily created client, and so the
            // options, with login. Any exception is logged and turned into a failed result.
            var refreshResult = await Client.RefreshTokenAsync(
                existingTokens.RefreshToken,
                cancellationToken: cancellationToken);
            return ToOidcRefreshResult(refreshResult, cancellationToken);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unexpected error refreshing tokens");
            return new OidcRefreshResult().FromException(ex);
        }
    }

	/// <summary>
	/// Unlike login and refresh, this method has no catch, so errors from the browser factory or
	/// the logout client reach the caller. The browser is still disposed when they do.
	/// </summary>
	public async Task LogoutAsync(BrowserType browserType, CancellationToken cancellationToken)
	{
		_browser = _browserFactory.Create(browserType);
        await using (_browser)
        {
            await _logoutClient.LogoutAsync(_browser, cancellationToken);
        }
	}

    private IOidcLoginResult ToOidcLoginResult(
        LoginResult? loginResult,
        IOidcAuthenticationParameters parameters,
        CancellationToken cancellationToken)
    {
        // Cancellation is checked first. A login that completed after the token was cancelled is
        // still reported as cancelled, and so is an error result whose Error is "UserCancel",
        // which is not treated as a failure.
        if (cancellationToken.IsCancellationRequested ||
            (loginResult is not null && loginResult.IsError && loginResult.Error == "UserCancel"))
        {
            return new OidcLoginResult().FromCancellation();
        }

        if (loginResult.IsError)
        {
            _logger.LogWarning(
                "OidcClient returned error login result {Error}: {ErrorDescription}",
                loginResult.Error,
                loginResult.ErrorDescription);
            // Only ErrorDescription is passed on to the failure result. Error itself appears only
            // in the log.
            return new OidcLoginResult().FromFailure(loginResult.ErrorDescription);
        }

        // The authentication time is checked against the caller's MaxAge, with the client's
        // configured ClockSkew as tolerance. A login that is too old fails even though the tokens
        // were issued.
        if (!parameters.IsAuthenticationTimeValid(loginResult.AuthenticationTime!, Client.Options.ClockSkew))
        {
            _logger.LogWarning(
                "Invalid authentication time {authenticationTime} for max age {maxAge}",
                loginResult.AuthenticationTime,
                parameters.MaxAge);
            return new OidcLoginResult().FromFailure("Authentication time too old");
        }

        _logger.LogInformation(
            "OidcClient returned successful login result AuthenticationTime={AuthenticationTime}, AccessTokenExpiration={AccessTokenExpiration}, Claims={Claims}",
            loginResult.AuthenticationTime,
            loginResult.AccessTokenExpiration,
            loginResult.User?.Claims.Select(c => c.Type));

        return new OidcLoginResult
        {
            IsCancelled = false,
            IsError = false,
            AccessToken = loginResult.AccessToken,
            RefreshToken = loginResult.RefreshToken,
            AccessTokenExpiration = loginResult.AccessTokenExpiration,
            AuthenticationTime = loginResult.AuthenticationTime ?? DateTimeOffset.Now,
            User = new OidcUser(loginResult.User),
        };
    }

    private IOidcRefreshResult ToOidcRefreshResult(
        RefreshTokenResult? refreshResult,
        CancellationToken cancellationToken)
    {
        // As with login, a cancelled token overrides whatever the refresh returned, even a
        // success.
        if (cancellationToken.IsCancellationRequested)
        {
            return new OidcRefreshResult().FromCancellation();
        }

        if (refreshResult.IsError)
        {
            _logger.LogWarning(
                "OidcClient returned error refresh result {Error}: {ErrorDescription}",
                refreshResult.Error,
                refreshResult.ErrorDescription);
            return new OidcRefreshResult().FromFailure(refreshResult.ErrorDescription);
        }

        _logger.LogInformation(
            "OidcClient returned successful refresh result AccessTokenExpiration={AccessTokenExpiration}",
            refreshResult.AccessTokenExpiration);

        return new OidcRefreshResult
        {
            IsCancelled = false,
            IsError = false,
            AccessToken = refreshResult.AccessToken,
            RefreshToken = refreshResult.RefreshToken,
            AccessTokenExpiration = refreshResult.AccessTokenExpiration,
        };
    }
}
