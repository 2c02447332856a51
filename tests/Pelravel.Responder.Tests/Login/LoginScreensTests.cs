/*
 * Drives the login screens through LoginScreensTestHost: a test moves the login manager's state,
 * announces session timer statuses, submits PINs or reports update status, then checks which view
 * model each named region holds, whether the login dialog is open, and the state manager's loading
 * flag and error. Expected texts are built from the resource strings, so they hold in any language
 * the resources carry. The manager's recorded calls show which sign-in path a command took and in
 * what order.
 */
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.PinProvisioning;
using Pelravel.Responder.Core.Login.SessionTimer;
using Pelravel.Responder.Core.Login.ViewModels.Login;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Core.Login.ViewModels.Startup;
using Pelravel.Responder.Core.Login.ViewModels.Update;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Storage;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.ViewModels.Main;
using Xunit;

namespace Pelravel.Responder.Tests.Login;

public class LoginScreensTests
{
    [Fact]
    public async Task LoginStates_ShowTheScreenTheNavigationManagerChooses()
    {
        await using var host = new LoginScreensTestHost();
        var state = host.Navigation.StateManager;

        // With the manager still in its starting state, the first screen is the online sign-in
        // inside the login dialog.
        await host.Navigation.ShowInitialLoginViewModelAsync();
        Assert.True(host.IsLoginDialogOpen);
        Assert.IsType<LoginOnlineViewModel>(host.Current("LoginRegion"));
        Assert.False(state.IsLoading);

        // LoggingIn changes no screen here; it only sets the loading flag, which the next state
        // clears.
        host.Manager.Move(LoginState.LoggingIn);
        Assert.True(state.IsLoading);

        host.Manager.Move(LoginState.UserProvisioning);
        Assert.IsType<LoginProvisioningViewModel>(host.Current("LoginRegion"));
        Assert.False(state.IsLoading);

        // Signing in moves the main screen into the root region and closes the dialog.
        host.Manager.Move(LoginState.LoggedIn);
        Assert.IsAssignableFrom<IMainViewModel>(host.Current("RootRegion"));
        Assert.False(host.IsLoginDialogOpen);
        Assert.False(state.IsLoading);

        host.Manager.Move(LoginState.Locked);
        Assert.True(host.IsLoginDialogOpen);
        Assert.IsType<LoginOfflineViewModel>(host.Current("LoginRegion"));

        // Signing out shows a transition screen in the root region rather than the dialog, and
        // counts as loading.
        host.Manager.Move(LoginState.LoggingOut);
        var transition = Assert.IsType<LoginTransitionViewModel>(host.Current("RootRegion"));
        Assert.Equal(Resources.Login_EndingSession, transition.TransitionInfo.Description);
        Assert.False(host.IsLoginDialogOpen);
        Assert.True(state.IsLoading);

        host.Manager.Move(LoginState.Updating);
        Assert.IsType<LoginUpdatingViewModel>(host.Current("RootRegion"));
    }

    [Fact]
    public async Task SessionTimer_OffersToResumeAnExpiringOrExpiredSession()
    {
        await using var host = new LoginScreensTestHost();
        // Moved before the first screen is shown, so Locked picks the offline PIN screen from the
        // start.
        host.Manager.Move(LoginState.Locked);
        await host.Navigation.ShowInitialLoginViewModelAsync();
        Assert.IsType<LoginOfflineViewModel>(host.Current("LoginRegion"));

        host.Timer.Announce(SessionTimerStatus.ExpiringSoon);
        var resume = Assert.IsType<LoginResumeExpiredSessionViewModel>(host.Current("LoginRegion"));
        Assert.Equal(Resources.Login_SessionExpiringBanner, resume.SessionBannerText);

        // Expired keeps the same resume screen and only swaps its banner text.
        host.Timer.Announce(SessionTimerStatus.Expired);
        Assert.Same(resume, host.Current("LoginRegion"));
        Assert.Equal(Resources.Login_SessionExpiredBanner, resume.SessionBannerText);
        Assert.Equal("Not Jo Doe?", resume.NotUserPrompt);

        // Signing in again resumes with the preferred browser; the PIN stays on offer.
        resume.LoginCommand.Execute(resume.PrimaryLogin);
        Assert.Equal($"online {BrowserType.Internal}", host.Manager.Calls.Last());
        resume.UsePinLoginCommand.Execute(null);
        Assert.IsType<LoginOfflineViewModel>(host.Current("LoginRegion"));

        // A state change alone never prompts; once offline access has expired only a sign-in is left.
        host.Manager.Move(LoginState.Locked);
        Assert.IsType<LoginOfflineViewModel>(host.Current("LoginRegion"));
        host.Timer.Announce(SessionTimerStatus.OfflineAccessExpired);
        Assert.IsType<LoginOnlineViewModel>(host.Current("LoginRegion"));
    }

    [Fact]
    public async Task FailedStartup_ShowsAFatalErrorAndFollowsNoState()
    {
        await using var host = new LoginScreensTestHost();

        // A failed start-up puts a fatal error on the state manager while still showing the online
        // screen.
        await host.Navigation.ShowInitialLoginViewModelAsync(
            StartupResult.FromStorageError(new StorageException(RepositoryScope.Global, "locked")));

        Assert.IsType<LoginOnlineViewModel>(host.Current("LoginRegion"));
        var error = host.Navigation.StateManager.Error!;
        Assert.True(error.IsFatal);
        Assert.Equal(string.Format(Resources.Login_StorageError, RepositoryScope.Global), error.ToFormattedErrorMessage());

        // After a fatal start-up error, a state that would show PIN creation leaves the online
        // screen in place.
        host.Manager.Move(LoginState.UserProvisioning);
        Assert.IsType<LoginOnlineViewModel>(host.Current("LoginRegion"));
    }

    [Fact]
    public async Task PinUnlock_ShowsAttemptsLeftThenLocksUntilTheUnlockTime()
    {
        await using var host = new LoginScreensTestHost();
        host.Manager.Move(LoginState.LoggedOutPinAvailable);
        await host.Navigation.ShowInitialLoginViewModelAsync();
        var unlock = Assert.IsType<LoginOfflineViewModel>(host.Current("LoginRegion"));
        Assert.Equal("Jo Doe", unlock.Username);

        // The attempts left in the lock info, here 2, fill the incorrect-PIN message; no unlock
        // date is set yet.
        host.Manager.Unlocked = new LoginResult(LoginErrorType.IncorrectPin, lockInfo: new AuthenticationLockInfo { AccessAttemptsRemaining = 2 });
        await unlock.Unlock("000000");
        Assert.Equal(string.Format(Resources.Login_IncorrectPin, 2), host.Navigation.StateManager.Error!.ToFormattedErrorMessage());
        Assert.Null(unlock.UnlockDate);

        var unlockTime = DateTime.Now.AddMinutes(5);
        // Too many attempts shows the unlock time from the lock info instead of an error message,
        // which is cleared.
        host.Manager.Unlocked = new LoginResult(LoginErrorType.TooManyPinAttempts, lockInfo: new AuthenticationLockInfo { UnlockDate = unlockTime });
        await unlock.Unlock("000000");
        Assert.Equal(unlockTime, unlock.UnlockDate);
        Assert.Null(host.Navigation.StateManager.Error);

        // A forgotten PIN signs in online with the stored browser choice.
        unlock.ForgotPinCommand.Execute(null);
        Assert.Equal($"forgotten {BrowserType.Unspecified}", host.Manager.Calls.Last());

        // Once a restart is required, nothing signs in any more, but signing out still works.
        host.Manager.RestartRequired = true;
        // RestartRequired is set without any event, so the commands must read it each time
        // CanExecute is asked.
        Assert.False(unlock.UnlockCommand.CanExecute("135790"));
        Assert.False(unlock.LoginCommand.CanExecute(BrowserType.Internal));
        Assert.True(unlock.LogoutCommand.CanExecute(null));
    }

    [Fact]
    public async Task PinCreation_ShowsTheFirstBrokenRuleThenTheConfirmationThenProvisions()
    {
        await using var host = new LoginScreensTestHost();
        host.Manager.Move(LoginState.UserProvisioning);
        await host.Navigation.ShowInitialLoginViewModelAsync();
        var create = Assert.IsType<LoginProvisioningViewModel>(host.Current("LoginRegion"));

        // A too-short PIN reports only MinimumLength; the matching confirmation gets no error of
        // its own.
        await create.SubmitAsync("1234", "1234");
        Assert.Equal(ValidationType.MinimumLength, create.PinError);
        Assert.True(create.HasPinError);
        Assert.Null(create.ConfirmPinError);

        // A PIN that passes its rules but differs from the confirmation puts the error on the
        // confirmation field instead.
        await create.SubmitAsync("135790", "135799");
        Assert.Null(create.PinError);
        Assert.Equal(ValidationType.MatchingPins, create.ConfirmPinError);

        // Going back to confirming hides the confirmation error, and neither failed submit
        // provisioned anything.
        create.IsConfirmingPin = true;
        Assert.False(create.HasConfirmPinError);
        Assert.Empty(host.Provisioning.Pins);

        // Only a valid, matching pair is provisioned, once, and the screen then waits in the
        // loading state.
        await create.SubmitAsync("135790", "135790");
        Assert.Equal(["135790"], host.Provisioning.Pins);
        Assert.True(host.Navigation.StateManager.IsLoading);
    }

    [Fact]
    public async Task AppUpdate_StatusBarShowsTheUpdateOrTheErrorAndUpdatesAfterShutdown()
    {
        await using var host = new LoginScreensTestHost();
        var item = host.Get<AppUpdateStatusBarItem>();
        // Nothing shows until the update server reports.
        Assert.False(item.IsUpdateVisible || item.IsErrorVisible);

        host.Updates.Report(updateAvailable: true);
        Assert.True(item.IsUpdateVisible);
        Assert.False(item.IsErrorVisible);

        // An error hides the update notice even though an update is still reported available.
        host.Updates.Report(updateAvailable: true, new HttpRequestException("offline"));
        Assert.False(item.IsUpdateVisible);
        Assert.True(item.IsErrorVisible);

        // Shutdown is recorded before the update on the shared list, and the 40 percent reported
        // during the update reaches the view model.
        await item.AppUpdateViewModel.ShutdownAndUpdateAsync();
        Assert.Equal(["shutdown", "update"], host.Manager.Calls);
        Assert.Equal(40, item.AppUpdateViewModel.UpdatePercentage);
    }
}
