/*
 * Ends the user's session at the identity provider. It reads the authority's discovery document to
 * find the end-session URL, preferring the custom ping_end_session_endpoint entry and falling back
 * to the standard end_session_endpoint. If the browser asks to redirect on logout, the browser's
 * redirect URI is appended as TargetResource, the URL is opened, and the call waits on the
 * redirect handler for the browser to come back. Otherwise the URL is opened and the method
 * returns at once.
 */
using IdentityModel.Client;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;
using Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client.Browser;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using System.Net.Http;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;

namespace Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Logout;

public class LogoutClient : ILogoutClient
{
    private const string EndSessionEndpointName = "ping_end_session_endpoint";

    private const string TargetResourceName = "TargetResource";
    private readonly ILogger<LogoutClient> _logger;
    private readonly HttpClient _httpClient;
    private readonly string _authority;
    /// <summary>
    /// A single handler is created per LogoutClient and reused for every logout call made through
    /// this instance.
    /// </summary>
    private readonly IdentityModelRedirectHandler _redirectHandler;

    public LogoutClient(
        ILogger<LogoutClient> logger,
        IBaseAddressSource baseAddressSource,
        HttpClient httpClient)
    {
        _logger = logger;
        _httpClient = httpClient;
        // This is the same base address that the login client uses as its Authority, so logout
        // discovers endpoints from the same provider.
        _authority = baseAddressSource.GetBaseAddressString<IOidcClient>();
        _redirectHandler = new IdentityModelRedirectHandler();
    }

    public async Task LogoutAsync(IOidcBrowser browser, CancellationToken cancellationToken)
    {
        var endSessionEndpoint = await GetEndSessionEndpointAsync(cancellationToken);
        var redirect = browser.ShouldRedirectLogout;
        if (redirect)
        {
            endSessionEndpoint = await SetupRedirectAsync(endSessionEndpoint, browser);
        }

        browser.Open(new Uri(endSessionEndpoint), _redirectHandler);
        if (redirect)
        {
            // Waiting happens only when a redirect was set up; without a redirect URI there would
            // be nothing to come back to the handler.
            await _redirectHandler.WaitForAuthenticationAsync(cancellationToken);
        }
    }

    private async Task<string> GetEndSessionEndpointAsync(CancellationToken cancellationToken)
    {
        var discoveryResponse = await _httpClient.GetDiscoveryDocumentAsync(
            new DiscoveryDocumentRequest
            {
                Address = _authority,
            },
            cancellationToken);
        if (discoveryResponse.IsError)
        {
            // A failed discovery request stops logout; the library's exception is wrapped as the
            // inner exception.
            throw new ResponderException("Error retrieving discovery document", discoveryResponse.Exception);
        }

        // When the discovery response has no JSON body, or the body lacks the custom key, this
        // yields null, and the standard endpoint is tried next.
        var pingEndSessionEndpoint = discoveryResponse.Json.HasValue ? discoveryResponse.Json.Value.TryGetString(EndSessionEndpointName) : null;
        if (!string.IsNullOrWhiteSpace(pingEndSessionEndpoint))
        {
            return pingEndSessionEndpoint;
        }

        if (!string.IsNullOrWhiteSpace(discoveryResponse.EndSessionEndpoint))
        {
            _logger.LogWarning("ping_end_session_endpoint missing, falling back to standard endpoint");
            return discoveryResponse.EndSessionEndpoint;
        }

        // Logout cannot proceed without either URL, so the method throws rather than opening
        // nothing.
        throw new ResponderException("Both end session endpoints missing");
    }

    private static async Task<string> SetupRedirectAsync(string endSessionEndpoint, IOidcBrowser browser)
    {
        var redirectUri = await browser.PrepareRedirectAsync();

        var queryParams = new Dictionary<string, string>
        {
            { TargetResourceName, redirectUri.AbsoluteUri },
        };

        // AddQueryString URL-encodes the value and joins it with "?" or "&" as needed. An endpoint
        // E with no query becomes E?TargetResource= followed by the encoded redirect URI; an
        // endpoint that already has a query gets &TargetResource=... appended instead.
        endSessionEndpoint = QueryHelpers.AddQueryString(endSessionEndpoint, queryParams);
        return endSessionEndpoint;
    }
}
