/*
 * Drives the login manager end to end through LoginTestHost, each test in its own temporary folder
 * that Dispose removes. Tests that need a restart dispose one host and start another on the same
 * folder, so stored PIN records carry over. Online tests start the sign-in without awaiting it and
 * wait for the UserProvisioning state. They then supply the PIN, release or fail server
 * provisioning through the host, and await the result within ten seconds.
 */
using Pelravel.Responder.Core.Login.Internal.Models.PinInfo;
using Pelravel.Responder.Core.Login.Internal.PinHasher;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.ServerProvisioning;
using Pelravel.Responder.Core.Login.UserProvisioning;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Xunit;
using static Pelravel.Responder.Tests.Login.LoginTestHost;

namespace Pelravel.Responder.Tests.Login;

/// <summary>
/// Sign-in as the login screens drive it: the login manager, its session steps and the PIN, server
/// and user provisioning behind them.
/// </summary>
public sealed class LoginTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so every test gets its own folder.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("login").FullName;

    /// <summary>
    /// Runs after the test's await using has disposed its hosts.
    /// </summary>
    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task FirstOnlineSignIn_AsksForAPin_ThenWaitsForTheServerData_BeforeLoggingIn()
    {
        await using var host = new LoginTestHost(_root);
        // A fresh folder holds no PIN record, so the start state is LoggedOutPinUnavailable.
        Assert.Equal(LoginState.LoggedOutPinUnavailable, await host.StartAsync());
        var states = host.RecordStates();

        var login = host.Manager.LoginOnlineAsync(BrowserType.Unspecified);
        await host.ReachAsync(LoginState.UserProvisioning);
        Assert.True(await host.Get<IUserProvisioningService>().ProvisionPinAsync(Pin));
        await host.ReachAsync(LoginState.LoggingIn);
        // 100 ms would be enough for the sign-in to finish if it were not waiting; the next assert
        // shows it still waits for the server data.
        await Task.Delay(100);
        Assert.False(login.IsCompleted);

        host.Provisioning.Arrive();

        Assert.Equal(LoginErrorType.None, (await WithinAsync(login)).Error);
        // LoggingIn appears twice: once before the PIN screen and once after it.
        Assert.Equal([LoginState.LoggingIn, LoginState.UserProvisioning, LoginState.LoggingIn, LoginState.LoggedIn], states);
        // The agency sent to the gateway is the agency claim of the identity provider's default
        // user.
        Assert.Equal("north", host.Gateway.Requests.Single().Agency);

        var logout = await host.Manager.LogoutAsync();
        Assert.Equal(Core.Login.Logout.LogoutErrorType.None, logout.Error);
        Assert.Equal(LoginState.LoggedOutPinUnavailable, host.Manager.State);
        Assert.Contains("POST /gateway/v1/logout", host.Gateway.Calls);
    }

    [Fact]
    public async Task Logout_WaitsForTheLoggingOutWorkOfSessionAwareParts()
    {
        await using var host = new LoginTestHost(_root);
        await host.StartAsync();
        await host.SignInAsync();
        var part = new LoggingOutPart();
        // Registered after sign-in, so the logout below must wait on this part's LoggingOutAsync
        // task.
        host.Get<ISessionAwareRegister>().Add(part);

        var logout = host.Manager.LogoutAsync();
        await Task.Delay(100);
        // The logout must still be pending 100 ms later because the part's task is unfinished.
        Assert.False(logout.IsCompleted);

        part.Done.SetResult();
        Assert.Equal(Core.Login.Logout.LogoutErrorType.None, (await WithinAsync(logout)).Error);
    }

    [Fact]
    public async Task ProvisionedPin_IsStoredHashed_AndUnlocksOfflineSignInAfterARestart()
    {
        // The first host is disposed before a second one opens the same folder, which acts as a
        // program restart.
        await using (var first = new LoginTestHost(_root))
        {
            await first.StartAsync();
            Assert.Equal(LoginErrorType.None, (await first.SignInAsync()).Error);

            var stored = await first.Get<IUserPinInfoRepository>().TryGetAsync("jdoe");
            // The stored value must not contain the PIN digits, yet the hasher must still accept
            // the PIN against it.
            Assert.DoesNotContain(Pin, stored.CurrentPin!.EncodedValue);
            Assert.True(first.Get<IPinHasher>().Check(stored.CurrentPin.EncodedValue!, Pin).validPin);
        }

        await using var host = new LoginTestHost(_root);
        // Arrive is called before start, so server data counts as already present on the restarted
        // host.
        host.Provisioning.Arrive();
        Assert.Equal(LoginState.LoggedOutPinAvailable, await host.StartAsync());

        var wrong = await host.Manager.LoginOfflineAsync("246810");
        Assert.Equal(LoginErrorType.IncorrectPin, wrong.Error);
        // One wrong PIN leaves 4 of the 5 attempts that lock entry in the next test.
        Assert.Equal(4, wrong.LockInfo.AccessAttemptsRemaining);
        Assert.Equal(LoginState.LoggedOutPinAvailable, host.Manager.State);

        Assert.Equal(LoginErrorType.None, (await host.Manager.LoginOfflineAsync(Pin)).Error);
        Assert.Equal(LoginState.LoggedIn, host.Manager.State);
        // An offline sign-in never contacts the identity provider.
        Assert.Empty(host.IdentityProvider.SignIns);
    }

    [Fact]
    public async Task WrongPins_LockEntryAfterFive_AndResetThePinAfterTen()
    {
        await using (var first = new LoginTestHost(_root))
        {
            await first.StartAsync();
            await first.SignInAsync();
        }

        await using var host = new LoginTestHost(_root);
        await host.StartAsync();

        LoginResult result = null!;
        // Five wrong PINs lock PIN entry.
        for (var attempt = 1; attempt <= 5; attempt++)
            result = await host.Manager.LoginOfflineAsync("246810");
        Assert.True(result.LockInfo.AccessLocked);
        Assert.True((await host.Manager.GetAuthenticationLockInfoAsync()).AccessLocked);

        // Five more wrong PINs, ten in all, clear the stored PIN while keeping its record.
        for (var attempt = 6; attempt <= 10; attempt++)
            result = await host.Manager.LoginOfflineAsync("246810");
        Assert.Equal(LoginErrorType.TooManyPinAttempts, result.Error);
        Assert.Equal(LoginState.LoggedOutPinUnavailable, host.Manager.State);
        Assert.Null((await host.Get<IUserPinInfoRepository>().TryGetAsync("jdoe")).CurrentPin);
    }

    [Fact]
    public async Task MissingPinRecord_FailsThePinCheck_AndAForgottenPinSignInAsksForANewPin()
    {
        await using var host = new LoginTestHost(_root);
        await host.StartAsync();
        await host.SignInAsync();
        await host.Get<IUserPinInfoRepository>().RemoveAsync("jdoe");

        // With no record at all, the PIN check reports AuthenticationError rather than
        // IncorrectPin.
        Assert.Equal(LoginErrorType.AuthenticationError, (await host.Manager.AuthenticatePinAsync(Pin)).Error);

        await host.Manager.LogoutAsync();
        // The forgotten-PIN sign-in goes through the PIN screen again, just as a first sign-in
        // does.
        var login = host.Manager.ForgottenPinLoginAsync(BrowserType.Unspecified);
        await host.ReachAsync(LoginState.UserProvisioning);
        Assert.True(await host.Get<IUserProvisioningService>().ProvisionPinAsync(Pin));
        Assert.Equal(LoginErrorType.None, (await WithinAsync(login)).Error);
    }

    [Fact]
    public async Task InactiveSession_LocksAndAsksForThePinToResume_WhileActivityKeepsItOpen()
    {
        await using var host = new LoginTestHost(_root, inactivity: "PT2S");
        await host.StartAsync();
        await host.SignInAsync();

        // With two seconds of inactivity allowed, 25 touches 100 ms apart span about 2.5 s, yet
        // the session stays open because no gap between touches reaches two seconds.
        for (var touch = 0; touch < 25; touch++)
        {
            await Task.Delay(100);
            host.Activity.Touch();
        }
        Assert.Equal(LoginState.LoggedIn, host.Manager.State);

        // Once the touches stop, the session locks after about two seconds, well within
        // ReachAsync's ten-second limit.
        await host.ReachAsync(LoginState.Locked);
        var states = host.RecordStates();
        Assert.Equal(LoginErrorType.None, (await host.Manager.LoginOfflineAsync(Pin)).Error);
        // Unlocking goes through Unlocking straight to LoggedIn, without a new online sign-in.
        Assert.Equal([LoginState.Unlocking, LoginState.LoggedIn], states);
    }

    [Fact]
    public async Task ServerProvisioning_FailsAsNoComms_WhenTheConnectionFails()
    {
        await using var host = new LoginTestHost(_root);
        await host.StartAsync();

        var login = host.Manager.LoginOnlineAsync(BrowserType.Unspecified);
        await host.ReachAsync(LoginState.UserProvisioning);
        await host.Get<IUserProvisioningService>().ProvisionPinAsync(Pin);
        await host.ReachAsync(LoginState.LoggingIn);
        // The comms status switches to failing while server provisioning is still waiting for
        // data.
        host.Comms.Set(CommsStatus.ConnectionFailing);

        var result = await WithinAsync(login);
        Assert.Equal(LoginErrorType.SpecProvisioningIncomplete, result.Error);
        Assert.Equal(ProvisioningFailureReason.NoComms, result.ServerProvisioningException!.Reason);
        Assert.Equal(LoginState.LoggedOutPinUnavailable, host.Manager.State);
    }

    [Fact]
    public async Task ServerProvisioning_FailsAsTimeout_WhenTheDataDoesNotArriveInTime()
    {
        // A 0.3 s provisioning timeout, and Arrive is never called, so provisioning times out long
        // before WithinAsync's ten seconds.
        await using var host = new LoginTestHost(_root, provisioningTimeout: "PT0.3S");
        await host.StartAsync();

        var login = host.Manager.LoginOnlineAsync(BrowserType.Unspecified);
        await host.ReachAsync(LoginState.UserProvisioning);
        await host.Get<IUserProvisioningService>().ProvisionPinAsync(Pin);

        var result = await WithinAsync(login);
        Assert.Equal(ProvisioningFailureReason.Timeout, result.ServerProvisioningException!.Reason);
        Assert.Equal(LoginState.LoggedOutPinUnavailable, host.Manager.State);
    }

    /// <summary>A part whose logging-out work ends when <see cref="Done"/> is set.</summary>
    private sealed class LoggingOutPart : ISessionAware
    {
        /// <summary>
        /// RunContinuationsAsynchronously keeps the logout's continuation from running inside the
        /// test's SetResult call.
        /// </summary>
        public TaskCompletionSource Done { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
        public Task LoggingOutAsync() => Done.Task;
    }
}
