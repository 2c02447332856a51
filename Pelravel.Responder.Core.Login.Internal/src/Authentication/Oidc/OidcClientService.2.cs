/*
 * Wraps a factory-built OIDC client behind one service that authenticates, refreshes tokens and
 * logs out. The client instance lives in a single field guarded by a lock. Authentication always
 * replaces it with a fresh instance from the factory. Refresh and logout reuse the current
 * instance and create one only if none exists yet. Authentication parameters come from an
 * overridable hook, so subclasses can change them.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;

public class OidcClientService : IOidcClientService {
    /// <summary>
    /// Logger
    /// </summary>
    private readonly ILogger<OidcClientService> _logger;

    /// <summary>
    /// OIDC client factory
    /// </summary>
    private readonly IFactory<IOidcClient> _clientFactory;

    /// <summary>
    /// The settings
    /// </summary>
    private readonly OidcSettings _settings;

    /// <summary>
    /// The oidc client
    /// </summary>
    private IOidcClient? _client;

    /// <summary>
    /// Critical-section lock
    /// </summary>
    private readonly object _lock = new();

    /// <summary>
    /// Constructor
    /// </summary>
    public OidcClientService(
        ILogger<OidcClientService> logger,
        IFactory<IOidcClient> clientFactory,
        IOptions<OidcSettings> oidcSettings) {
        _logger = logger;
        _clientFactory = clientFactory;
        _settings = oidcSettings.Value;
    }

    /// <summary>
    /// Performs OIDC authentication
    /// </summary>
    public async Task<IOidcLoginResult> AuthenticateAsync(BrowserType browserType, bool forceAuthentication, CancellationToken cancellationToken) {
        _logger.LogInformation("OIDC Authenticating {browserType}, forceAuth={forceAuthentication}", browserType, forceAuthentication);
        // Passing true discards any previous client, so each login starts with a new one; later
        // refresh and logout calls reuse it.
        var client = GetClient(true);

        var parameters = CreateParameters(browserType, forceAuthentication);
        return await client.AuthenticateAsync(parameters, cancellationToken);
    }

    /// <summary>
    /// Virtual so derived services can supply different parameters; the base builds them from just
    /// the browser type and force flag.
    /// </summary>
    protected virtual OidcAuthenticationParameters CreateParameters(BrowserType browserType, bool forceAuthentication) {
        return new OidcAuthenticationParameters(browserType, forceAuthentication);
    }

    /// <summary>
    /// Refresh tokens
    /// </summary>
    public async Task<IOidcRefreshResult> RefreshTokensAsync(IUserTokens existingTokens, CancellationToken cancellationToken) {
        // Reuses the client from the last login, or creates a new one first if none exists yet.
        var result = await GetClient().RefreshTokensAsync(existingTokens, cancellationToken);
        return result;
    }

    /// <summary>
    /// Logout
    /// </summary>
    public async Task LogoutAsync(BrowserType browserType, CancellationToken cancellationToken) {
        await GetClient().LogoutAsync(browserType, cancellationToken);
    }

    /// <summary>
    /// Gets the oidc client
    /// </summary>
    private IOidcClient GetClient(bool recreate = false) {
        // The lock makes the null check and assignment atomic, so concurrent callers cannot each
        // create and overwrite a client.
        lock (_lock) {
            if (_client == null || recreate) {
                _client = CreateClient();
            }

            return _client;
        }
    }

    /// <summary>
    /// Creates the oidc client
    /// </summary>
    private IOidcClient CreateClient() {
        return _clientFactory.Create();
    }
}
