/*
 * Builds a service provider with the comms and login registrations plus the IdentityModel OIDC
 * client. Every HTTP client's primary handler is routed to an in-process identity provider, and
 * the sign-in browser to a scripted user. Provider answers discovery, key, token and user info
 * requests and records what it receives. User records each browser it creates and each page it
 * opens, and completes or cancels the redirect immediately inside Open. The constructor links the
 * two, so the nonce from the authorization request reaches the identity token that Provider
 * issues.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Tests.Login;

/// <summary>
/// The online sign-in as the host registers it: the login part's OIDC client service over the
/// IdentityModel client, on the comms infrastructure. Replaced is what outside servers and the user
/// hand in: the identity provider (a primary handler answering discovery, token and user info
/// requests) and the sign-in browser (the user, who signs in or closes the window).
/// </summary>
internal sealed class OidcTestHost : IAsyncDisposable
{
    /// <summary>
    /// Every endpoint is this address plus a path, and SendAsync compares full URIs, so a request
    /// that carries a query string matches nothing and gets 404.
    /// </summary>
    public const string Authority = "https://localhost:5001/identity";

    public OidcTestHost()
    {
        var settings = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Oidc:Authority"] = Authority,
            ["Oidc:ClientId"] = "responder",
            ["Oidc:Scopes"] = "openid profile offline_access",
            ["Oidc:OnlineSessionValidDurationDefault"] = "PT12H",
            ["Oidc:OnlineSessionValidWarningOffsetDefault"] = "-PT30M",
            ["Oidc:AccessTokenRefreshOffsetDuration"] = "-PT1M",
            ["Oidc:MaxClockSkew"] = "PT5M",
        }).Build();

        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(settings)
            .AddCommsInfrastructureComponents()
            .AddLoginComponents();
        services.AddIdentityModelOidc();
        // Every client the HTTP client factory builds gets Provider as its primary handler, so no
        // request leaves the process.
        services.ConfigureHttpClientDefaults(builder => builder.ConfigurePrimaryHttpMessageHandler(() => Provider));
        services.AddSingleton<IOidcBrowserFactory>(User);
        Services = services.BuildServiceProvider();
        // Linked after the container is built, so the browser can pass each sign-in's nonce on to
        // the identity provider.
        User.Provider = Provider;
    }

    public ServiceProvider Services { get; }
    public IdentityProviderStandIn Provider { get; } = new();
    public UserStandIn User { get; } = new();
    /// <summary>
    /// Resolved from the container on each access.
    /// </summary>
    public IOidcClientService Client => Services.GetRequiredService<IOidcClientService>();

    public ValueTask DisposeAsync() => Services.DisposeAsync();

    /// <summary>
    /// The identity provider: its discovery document, an empty key set, a token endpoint that
    /// trades the code (with its PKCE verifier) or the refresh token for tokens, and user info.
    /// </summary>
    internal sealed class IdentityProviderStandIn : HttpMessageHandler
    {
        /// <summary>
        /// Written by the browser from the authorization request and copied into the identity
        /// token's nonce claim.
        /// </summary>
        public string Nonce { get; set; } = "";
        public DateTimeOffset AuthenticationTime { get; set; } = DateTimeOffset.Now;
        /// <summary>
        /// When set, every request throws HttpRequestException, as a network failure would.
        /// </summary>
        public bool Down { get; set; }
        /// <summary>
        /// A null endpoint is left out of the discovery document entirely.
        /// </summary>
        public string? EndSessionEndpoint { get; set; } = Authority + "/logout";
        public string? PingEndSessionEndpoint { get; set; }
        /// <summary>
        /// The form fields of each token request, in order, so tests can check the code, verifier
        /// or refresh token that was sent.
        /// </summary>
        public List<Dictionary<string, string>> TokenRequests { get; } = new();
        /// <summary>
        /// The bearer token of each user info request, or null when there is no Authorization
        /// header.
        /// </summary>
        public List<string?> UserInfoTokens { get; } = new();
        /// <summary>
        /// Applies only to refresh_token grants: any status other than OK returns an invalid_grant
        /// error body with that status.
        /// </summary>
        public HttpStatusCode RefreshStatus { get; set; } = HttpStatusCode.OK;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (Down)
                throw new HttpRequestException("No route to the identity provider");

            var path = request.RequestUri!.AbsoluteUri;
            if (path == Authority + "/.well-known/openid-configuration")
                return Json(Discovery().Where(p => p.Value is not null).ToDictionary());
            if (path == Authority + "/jwks")
                return Json(new { keys = Array.Empty<object>() });
            if (path == Authority + "/userinfo")
            {
                UserInfoTokens.Add(request.Headers.Authorization?.Parameter);
                return Json(Claims());
            }
            if (path == Authority + "/token")
            {
                var form = QueryHelpers.ParseQuery(await request.Content!.ReadAsStringAsync(cancellationToken))
                    .ToDictionary(p => p.Key, p => p.Value.ToString());
                TokenRequests.Add(form);
                // Any grant other than refresh_token counts as the code exchange and gets
                // access-1, refresh-1 and an identity token. A refresh gets access-2 and refresh-2
                // with no identity token. Both kinds last 3600 seconds.
                return form["grant_type"] == "refresh_token"
                    ? RefreshStatus == HttpStatusCode.OK
                        ? Json(new { access_token = "access-2", refresh_token = "refresh-2", token_type = "Bearer", expires_in = 3600 })
                        : Json(new { error = "invalid_grant", error_description = "Refresh token expired" }, RefreshStatus)
                    : Json(new { access_token = "access-1", refresh_token = "refresh-1", id_token = IdentityToken(), token_type = "Bearer", expires_in = 3600 });
            }
            return new HttpResponseMessage(HttpStatusCode.NotFound);
        }

        private Dictionary<string, object?> Discovery() => new()
        {
            ["issuer"] = Authority,
            ["authorization_endpoint"] = Authority + "/authorize",
            ["token_endpoint"] = Authority + "/token",
            ["userinfo_endpoint"] = Authority + "/userinfo",
            ["jwks_uri"] = Authority + "/jwks",
            ["end_session_endpoint"] = EndSessionEndpoint,
            ["ping_end_session_endpoint"] = PingEndSessionEndpoint,
        };

        private static Dictionary<string, object> Claims() => new()
        {
            ["sub"] = "jdoe", ["agency"] = "north", ["first_name"] = "Jo", ["last_name"] = "Doe"
        };

        /// <summary>An unsigned identity token for the nonce of the sign-in the browser started.</summary>
        private string IdentityToken()
        {
            var claims = Claims();
            claims["iss"] = Authority;
            claims["aud"] = "responder";
            claims["nonce"] = Nonce;
            claims["iat"] = DateTimeOffset.Now.ToUnixTimeSeconds();
            claims["exp"] = DateTimeOffset.Now.AddHours(1).ToUnixTimeSeconds();
            claims["auth_time"] = AuthenticationTime.ToUnixTimeSeconds();
            return $"{Base64Url(new { alg = "none", typ = "JWT" })}.{Base64Url(claims)}.";
        }

        /// <summary>
        /// WebEncoders produces base64url without padding, the form JWT segments use.
        /// </summary>
        private static string Base64Url(object value) =>
            WebEncoders.Base64UrlEncode(JsonSerializer.SerializeToUtf8Bytes(value));

        private static HttpResponseMessage Json(object value, HttpStatusCode status = HttpStatusCode.OK) => new(status)
        {
            Content = new StringContent(JsonSerializer.Serialize(value), Encoding.UTF8, "application/json")
        };
    }

    /// <summary>
    /// The user in the sign-in browser: signs in at the identity provider, which sends the browser
    /// back to the redirect address with a code, or closes the window.
    /// </summary>
    internal sealed class UserStandIn : IOidcBrowserFactory, IOidcBrowser
    {
        public const string RedirectUri = "http://localhost:7890/";

        /// <summary>
        /// When set, Open cancels the sign-in the way a user closing the window would, and the
        /// nonce is not passed on.
        /// </summary>
        public bool ClosesWindow { get; set; }
        public bool ShouldRedirectLogout { get; set; } = true;
        public List<BrowserType> Created { get; } = new();
        public List<Uri> Opened { get; } = new();
        public IdentityProviderStandIn? Provider { get; set; }

        /// <summary>
        /// Hands out this same object for every browser type and records the type requested.
        /// </summary>
        public IOidcBrowser Create(BrowserType browserType)
        {
            Created.Add(browserType);
            return this;
        }

        public Task<Uri> PrepareRedirectAsync() => Task.FromResult(new Uri(RedirectUri));

        /// <summary>
        /// Runs synchronously inside Open. It records the page, copies the nonce to Provider, then
        /// completes the redirect with code-1 and echoes back the request's state, so the returned
        /// state matches the one the client sent.
        /// </summary>
        public void Open(Uri authenticationUri, IOidcRedirectHandler redirectHandler)
        {
            Opened.Add(authenticationUri);
            var query = QueryHelpers.ParseQuery(authenticationUri.Query);
            if (ClosesWindow)
            {
                redirectHandler.AuthenticationCancelled();
                return;
            }
            if (query.TryGetValue("nonce", out var nonce) && Provider is not null)
                Provider.Nonce = nonce.ToString();
            // A missing state parameter becomes an empty string.
            var state = query.TryGetValue("state", out var value) ? value.ToString() : "";
            redirectHandler.AuthenticationComplete(redirectHandler.CreateResponse(new Uri($"{RedirectUri}?code=code-1&state={state}")));
        }

        public ValueTask DisposeAsync() => ValueTask.CompletedTask;
    }
}
