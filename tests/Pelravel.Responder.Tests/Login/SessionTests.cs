/*
 * Drives a signed-in session through its timer and token paths with a scripted identity provider.
 * One test lets a short session expire and resumes it, checking the parameters of both sign-in
 * requests. Another signs in, disposes the host and starts a new one on the same root, to show
 * that offline access expiry outlives a restart. The last follows access token refreshes through
 * success and refusal.
 */
using Pelravel.Responder.Core.Login.Internal.Authentication;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Results;
using Pelravel.Responder.Core.Login.Internal.Models.Tokens;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.SessionTimer;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Xunit;

namespace Pelravel.Responder.Tests.Login;

/// <summary>
/// The signed-in session: its expiry and resumption, and the tokens that gateway calls carry.
/// </summary>
public sealed class SessionTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("login").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task ExpiredSession_IsReported_AndResumedBySigningInAgainWithoutAPrompt()
    {
        // The session length is an ISO 8601 duration, three seconds here, so expiry is reached
        // well within the polling loop below.
        await using var host = new LoginTestHost(_root, session: "PT3S");
        await host.StartAsync();
        var timer = host.Get<ISessionTimerService>();
        var statuses = new List<SessionTimerStatus>();
        // Additions are locked in case the timer raises the event from another thread.
        timer.SessionTimerStatusChanged += (_, status) => { lock (statuses) statuses.Add(status); };
        await host.SignInAsync();

        // Polls every 20 ms; after ten seconds the token cancels the delay, which throws and fails
        // the test.
        using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
            while (timer.CurrentStatus != SessionTimerStatus.Expired)
                await Task.Delay(20, timeout.Token);
        Assert.Equal([SessionTimerStatus.ExpiringSoon, SessionTimerStatus.Expired], statuses);

        var states = host.RecordStates();
        Assert.Equal(LoginErrorType.None, (await host.Manager.ReAuthenticateAsync(BrowserType.Unspecified)).Error);

        Assert.Equal([LoginState.Reauthenticating, LoginState.LoggedIn], states);
        Assert.Equal(SessionTimerStatus.Valid, timer.CurrentStatus);
        var (first, resumed) = (host.IdentityProvider.SignIns[0].RequestParameters, host.IdentityProvider.SignIns[1].RequestParameters);
        // The first sign-in forces a prompt with max_age 300. The resumed one passes the earlier
        // ID token as a hint, asks for 86400 seconds (one day) and sends no prompt.
        Assert.Equal(("login", "300"), (first["prompt"], first["max_age"]));
        Assert.Equal(("id-1", "true", "86400"), (resumed["id_token_hint"], resumed["skipidselection"], resumed["max_age"]));
        Assert.DoesNotContain("prompt", resumed.Keys);
    }

    [Fact]
    public async Task OfflineAccessDuration_FromTheSpec_StillEndsOfflineAccessAfterARestart()
    {
        // The first host is disposed before the second starts, so the two never hold the same root
        // at once.
        await using (var first = new LoginTestHost(_root))
        {
            first.Spec.Core.OfflineAccessDuration = "PT1S";
            first.Spec.Available = true;
            await first.StartAsync();
            await first.SignInAsync();
        }
        // 1100 ms is just past the one-second offline access duration.
        await Task.Delay(1100);

        // This host sets no spec, so the expiry must come from state saved by the first run.
        await using var host = new LoginTestHost(_root);
        await host.StartAsync();

        Assert.Equal(SessionTimerStatus.OfflineAccessExpired, host.Get<ISessionTimerService>().CurrentStatus);
    }

    [Fact]
    public async Task ExpiredAccessToken_IsRefreshedAndSaved_AndARefusedRefreshInvalidatesTheTokens()
    {
        await using var host = new LoginTestHost(_root);
        // The first GetTokens below is expected to refresh, so a token with 30 seconds left counts
        // as due for refresh.
        host.IdentityProvider.AccessLifetime = TimeSpan.FromSeconds(30);
        await host.StartAsync();
        await host.SignInAsync();
        var source = host.Get<IUserTokensSource>();

        var refreshed = (await source.GetTokens(CancellationToken.None))!;
        Assert.Equal("refreshed-1", refreshed.AccessToken);
        Assert.Equal("refreshed-1", (await host.Get<IUserTokensRepository>().TryGetAsync()).AccessToken);

        host.IdentityProvider.RefreshAnswer = () => new OidcRefreshResult().FromFailure("invalid_grant");
        // The refused refresh is spent on this call. The next call is expected to make no new
        // attempt, giving two refreshes in all, and to return tokens with neither valid access nor
        // a refresh token.
        await source.GetTokens(CancellationToken.None);
        var invalidated = (await source.GetTokens(CancellationToken.None))!;

        Assert.Equal(2, host.IdentityProvider.Refreshes);
        Assert.False(invalidated.IsAccessValid);
        Assert.False(invalidated.HasRefresh);
    }
}
