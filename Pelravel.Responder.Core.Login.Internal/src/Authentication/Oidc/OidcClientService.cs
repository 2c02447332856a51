/*
 * Front for the OIDC client that decides which client instance each call uses. Every sign-in
 * builds a fresh client from the factory and keeps it. Refresh and logout reuse the kept client
 * and create one only if none exists yet. A lock guards reading and replacing the kept client, but
 * the awaited calls run outside it.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Util.Factory;

using System;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc
{
    public class OidcClientService : IOidcClientService
    {
        private readonly ILogger<OidcClientService> _logger;
        private readonly IFactory<IOidcClient> _clientFactory;
        private readonly OidcSettings _settings;

        private IOidcClient _client;
        private readonly object _lock = new();

        public OidcClientService(
            ILogger<OidcClientService> logger,
            IFactory<IOidcClient> clientFactory,
            IOptions<OidcSettings> oidcSettings)
        {
            _logger = logger;
            _clientFactory = clientFactory;
            _settings = oidcSettings.Value;
        }

        public async Task<IOidcLoginResult> AuthenticateAsync(BrowserType browserType, bool forceAuthentication, string idTokenHint, CancellationToken cancellationToken)
        {
            // The identity token hint is not logged.
            _logger.LogInformation("OIDC Authenticating {browserType}, forceAuth={forceAuthentication}", browserType, forceAuthentication);

            // Passing true forces a new client, which replaces the one that later refreshes and
            // logouts will use.
            var client = GetClient(true);
            var parameters = CreateParameters(browserType, forceAuthentication, idTokenHint);

            return await client.AuthenticateAsync(parameters, cancellationToken);
        }

        /// <summary>
        /// Virtual, so a subclass can change the request parameters; by default they come from the
        /// browser type, the force flag and the hint.
        /// </summary>
        protected virtual OidcAuthenticationParameters CreateParameters(
            BrowserType browserType,
            bool forceAuthentication,
            string idTokenHint)
        {
            return new OidcAuthenticationParameters(browserType, forceAuthentication, idTokenHint);
        }

        public async Task<IOidcRefreshResult> RefreshTokensAsync(IUserTokens existingTokens, CancellationToken cancellationToken)
        {
            var client = GetClient(false);
            return await client.RefreshTokensAsync(existingTokens, cancellationToken);
        }

        public Task LogoutAsync(BrowserType browserType, CancellationToken cancellationToken)
        {
            var client = GetClient(false);
            return client.LogoutAsync(browserType, cancellationToken);
        }


        /// <summary>
        /// With recreate false, a client is created only when none exists yet; with true, the kept
        /// client is always replaced.
        /// </summary>
        private IOidcClient GetClient(bool recreate = false)
        {
            lock (_lock)
            {
                if (_client == null || recreate)
                    _client = CreateClient();

                return _client;
            }
        }

        private IOidcClient CreateClient()
        {
            return _clientFactory.Create();
        }
    }
}
