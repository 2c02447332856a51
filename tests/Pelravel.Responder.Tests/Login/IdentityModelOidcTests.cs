/*
 * Runs the OIDC client's sign-in, token refresh and logout against OidcTestHost. Its Provider
 * records each token request and user info call and can be set to an old authentication time, to
 * be down or to refuse a refresh. Its User records the browsers created and the addresses opened.
 * Each test builds its own host and changes these settings between calls, so later calls still see
 * the earlier settings.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;
using Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Preferences.Models;
using Xunit;

namespace Pelravel.Responder.Tests.Login;

public class IdentityModelOidcTests
{
    [Fact]
    public async Task SignIn_TradesTheCodeForTheTokensAndUserThatRefreshRenews()
    {
        await using var host = new OidcTestHost();

        var login = await host.Client.AuthenticateAsync(BrowserType.Internal, false, null!, CancellationToken.None);

        Assert.False(login.IsError, login.Error);
        Assert.Equal(("access-1", "refresh-1"), (login.AccessToken, login.RefreshToken));
        Assert.NotNull(login.IdentityToken);
        Assert.Equal(("jdoe", "north", "Jo", "Doe"), (login.User.Username, login.User.Agency, login.User.FirstName, login.User.LastName));
        // Compared as Unix seconds, which drops any fraction of a second on both sides.
        Assert.Equal(host.Provider.AuthenticationTime.ToUnixTimeSeconds(), login.AuthenticationTime.ToUnixTimeSeconds());
        Assert.Equal([BrowserType.Internal], host.User.Created);
        var signIn = host.User.Opened.Single();
        Assert.StartsWith(OidcTestHost.Authority + "/authorize", signIn.AbsoluteUri);
        // OIDC's max_age is in seconds, so this asks for an authentication no older than one day;
        // the next test's authentication time two days back is refused with Failure.
        Assert.Contains("max_age=86400", signIn.Query);
        var exchange = host.Provider.TokenRequests.Single();
        // An authorization code exchange; the code_verifier field shows PKCE is in use, though its
        // value is not checked here.
        Assert.Equal(("authorization_code", "code-1", OidcTestHost.UserStandIn.RedirectUri), (exchange["grant_type"], exchange["code"], exchange["redirect_uri"]));
        Assert.True(exchange.ContainsKey("code_verifier"));

        // The stored tokens are renewed with the refresh token; with no new identity token the
        // user comes from user info, asked with the new access token.
        var tokens = new OidcUserTokens(host.Services.GetRequiredService<IOptions<OidcSettings>>(), login);
        var refresh = await host.Client.RefreshTokensAsync(tokens, CancellationToken.None);
        var renewed = tokens.CreateRefreshedTokens(refresh);

        Assert.False(refresh.IsError, refresh.Error);
        Assert.Equal(("access-2", "refresh-2"), (renewed.AccessToken, renewed.RefreshToken));
        // TokenRequests[0] was the code exchange, so [1] is the refresh, which must send the
        // refresh token that sign-in returned.
        Assert.Equal("refresh-1", host.Provider.TokenRequests[1]["refresh_token"]);
        Assert.Equal("jdoe", refresh.User.Username);
        Assert.Equal("access-2", host.Provider.UserInfoTokens.Last());
    }

    [Fact]
    public async Task SignIn_FailsOnAnOldAuthenticationAClosedWindowOrNoComms()
    {
        await using var host = new OidcTestHost();

        host.Provider.AuthenticationTime = DateTimeOffset.Now.AddDays(-2);
        var tooOld = await host.Client.AuthenticateAsync(BrowserType.External, false, null!, CancellationToken.None);
        Assert.True(tooOld.IsError);
        Assert.Equal(IOidcResult.ResultErrorType.Failure, tooOld.ErrorType);

        // Closing the sign-in window counts as a cancel, not as an error.
        host.User.ClosesWindow = true;
        var closed = await host.Client.AuthenticateAsync(BrowserType.External, false, null!, CancellationToken.None);
        Assert.True(closed.IsCancelled);
        Assert.False(closed.IsError);

        // ClosesWindow and the old authentication time are still set, so CommsError must be
        // reported ahead of both.
        host.Provider.Down = true;
        var down = await host.Client.AuthenticateAsync(BrowserType.External, false, null!, CancellationToken.None);
        Assert.True(down.IsError);
        Assert.Equal(IOidcResult.ResultErrorType.CommsError, down.ErrorType);
    }

    [Fact]
    public async Task Refresh_RefusedByTheProviderIsAFailure()
    {
        await using var host = new OidcTestHost();
        var login = await host.Client.AuthenticateAsync(BrowserType.Internal, false, null!, CancellationToken.None);
        // A refused refresh maps to Failure, unlike an unreachable provider, which the sign-in
        // test maps to CommsError.
        host.Provider.RefreshStatus = System.Net.HttpStatusCode.BadRequest;

        var refresh = await host.Client.RefreshTokensAsync(
            new OidcUserTokens(host.Services.GetRequiredService<IOptions<OidcSettings>>(), login), CancellationToken.None);

        Assert.True(refresh.IsError);
        Assert.Equal(IOidcResult.ResultErrorType.Failure, refresh.ErrorType);
    }

    [Fact]
    public async Task Logout_OpensTheEndSessionEndpointTheProviderNames()
    {
        await using var host = new OidcTestHost();

        // When the provider names this end-session endpoint, logout opens it with the escaped
        // redirect URI as TargetResource.
        host.Provider.PingEndSessionEndpoint = OidcTestHost.Authority + "/ping-logout";
        await host.Client.LogoutAsync(BrowserType.Internal, CancellationToken.None);
        var redirected = host.User.Opened.Last();
        Assert.Equal(OidcTestHost.Authority + "/ping-logout", redirected.GetLeftPart(UriPartial.Path));
        Assert.Contains("TargetResource=" + Uri.EscapeDataString(OidcTestHost.UserStandIn.RedirectUri), redirected.Query);

        host.Provider.PingEndSessionEndpoint = null;
        host.User.ShouldRedirectLogout = false;
        // With no such endpoint and no redirect expected, the plain logout address is opened with
        // no query, since the whole Uri is compared.
        await host.Client.LogoutAsync(BrowserType.External, CancellationToken.None);
        Assert.Equal(new Uri(OidcTestHost.Authority + "/logout"), host.User.Opened.Last());
    }
}
