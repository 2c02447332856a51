/*
 * Ends the OIDC session by opening the provider's end session endpoint in the given browser. The
 * endpoint comes from a discovery document fetched on every call, preferring a provider-specific
 * entry in the raw JSON and falling back to the standard end session endpoint. When the browser
 * asks for a redirect, the endpoint gets a TargetResource parameter holding the browser's redirect
 * URI, and the call then waits on the redirect handler. Otherwise it returns right after opening
 * the browser.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;
using IdentityModel.Client;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client.Browser;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using Microsoft.AspNetCore.WebUtilities;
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
    /// One handler for the lifetime of this client, created in the constructor and passed to every
    /// Open call.
    /// </summary>
    private readonly IdentityModelRedirectHandler _redirectHandler;

    public LogoutClient(ILogger<LogoutClient> logger, IBaseAddressSource baseAddressSource, HttpClient httpClient)
    {
        _logger = logger;
        _httpClient = httpClient;

        _authority = baseAddressSource.GetBaseAddressString<IOidcClient>();
        _redirectHandler = new IdentityModelRedirectHandler();
    }

    public async Task LogoutAsync(IOidcBrowser browser, CancellationToken cancellationToken)
    {
        var endSessionEndpoint = await GetEndSessionEndpointAsync(cancellationToken);

        var shouldRedirect = browser.ShouldRedirectLogout;
        if (shouldRedirect)
        {
            endSessionEndpoint = await SetupRedirectAsync(endSessionEndpoint, browser);
        }

        browser.Open(new Uri(endSessionEndpoint), _redirectHandler);
        if (shouldRedirect)
        {
            // Waits for the redirect back. The result value is not examined, but an error set on
            // the handler, or a cancelled token, makes this throw.
            await _redirectHandler.WaitForAuthenticationAsync(cancellationToken);
        }

        return;
    }
    
    private async Task<string> GetEndSessionEndpointAsync(CancellationToken cancellationToken)
    {
        var disco = await _httpClient.GetDiscoveryDocumentAsync(new DiscoveryDocumentRequest{Address =_authority}, cancellationToken);
        if (disco.IsError)
        {
            // A discovery failure becomes a ResponderException that wraps the exception reported
            // by discovery.
            throw new ResponderException("Error retrieving discovery document", disco.Exception);
        }

        // Json is the raw document, so the non-standard key can be read by name; TryGetString
        // yields null when the key is absent.
        var endSessionEndpoint = disco.Json?.TryGetString(EndSessionEndpointName);
        if (!string.IsNullOrWhiteSpace(endSessionEndpoint))
        {
            return endSessionEndpoint;
        }

        if (!string.IsNullOrWhiteSpace(disco.EndSessionEndpoint))
        {
            _logger.LogWarning("ping_end_session_endpoint missing, falling back to standard endpoint");
            return disco.EndSessionEndpoint;
        }

        // Reached only when both endpoints are missing or whitespace.
        throw new ResponderException("Both end session endpoints missing");
    }

    private static async Task<string> SetupRedirectAsync(string endSessionEndpoint, IOidcBrowser browser)
    {
        var redirectUri = await browser.PrepareRedirectAsync();
        // AddQueryString escapes the redirect URI and joins with '?' or '&' depending on whether
        // the endpoint already has a query; for example, endpoint E becomes
        // E?TargetResource=<escaped redirect URI>.
        return QueryHelpers.AddQueryString(endSessionEndpoint, TargetResourceName, redirectUri.AbsoluteUri);
    }
}
