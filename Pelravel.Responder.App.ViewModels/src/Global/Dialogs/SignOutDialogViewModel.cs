/*
 * Drives a sign-out dialog whose progress follows the state of a sign-out-aware service.
 * StartSignOut or ExitWithoutSignOut sets IsSigningOut, and that setter notifies the service. The
 * service's StateChanged events are dispatched back to CheckState, which mirrors the state. When
 * the state is Complete while signing out, FinishSignOut closes the dialog and runs either the end
 * operation or the exit-only operation from the options. The skip command forces that finish
 * without waiting.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Global.Main;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using System;
using System.Windows.Input;

namespace Pelravel.Responder.App.ViewModels.Global.Dialogs;

public class SignOutDialogViewModel : BaseDialogViewModel, ISignOutDialog
{
    private ActionCommandBase? _signOutCommand;
    private ActionCommandBase? _exitWithoutSignOutCommand;
    private ActionCommandBase? _skipSigningOutCommand;
    /// <summary>
    /// Options arrive through navigation parameters in OnShown; labels and the exit operation are
    /// read from them.
    /// </summary>
    private SignOutDialogOptions _options;
    private bool _isSigningOut;
    /// <summary>
    /// Records whether the flow is exit-only; it must be set before IsSigningOut becomes true,
    /// because the setter passes it to NotifyStartSignOut.
    /// </summary>
    private bool _exitOnly;

    public SignOutDialogViewModel(
        ILogger<SignOutDialogViewModel> logger,
        IUiContext uiContext,
        ISignOutAwareService signOutAware, IOfflineBannerViewModel offlineBanner,
        AuthBannerViewModel authenticationBanner) : base(logger, uiContext)
    {
        AuthenticationBanner = authenticationBanner;
        SignOutAwareService = signOutAware;
        OfflineBanner = offlineBanner;
        AuthenticationBanner.IsPrimary = false;
        // Subscribed for the life of the view model and removed in OnClosed.
        SignOutAwareService.StateChanged += SignOutAwareServiceOnStateChanged;
    }

    public ISignOutAwareService SignOutAwareService { get; }
    public IOfflineBannerViewModel OfflineBanner { get; }
    public AuthBannerViewModel AuthenticationBanner { get; }

    public SignOutDialogOptions Options
    {
        get => _options;
        private set => SetProperty(ref _options, value);
    }

    /// <summary>
    /// The exit button needs both a label and an operation, and is hidden once sign-out is in
    /// progress.
    /// </summary>
    public bool ShowExitButton => !IsSigningOut && Options is { ExitWithoutSignOutLabel: not null, ExitWithoutSignOutOperation: not null};

    public bool ShowSkipSigningOutButton => IsSigningOut;

    public string SignOutButtonLabel => IsSigningOut ? Options.SigningOutLabel : Options.ButtonLabel;

    /// <summary>
    /// Commands are created lazily on first access, which is why RaiseChanges uses null-conditional
    /// calls.
    /// </summary>
    public ICommand SignOutCommand => _signOutCommand ??= CreateCommand(UserAction.SignOutStart, StartSignOut);

    public ICommand ExitWithoutSignOutCommand => _exitWithoutSignOutCommand ??= CreateCommand(UserAction.SignOutExit, ExitWithoutSignOut);

    public ICommand SkipSigningOutCommand => _skipSigningOutCommand ??= CreateCommand(UserAction.SignOutSkip, FinishSignOut);

    public bool IsSigningOut
    {
        get => _isSigningOut;
        private set
        {
            // Side effects run only on an actual change, so setting the same value twice does not
            // notify the service again.
            if (SetProperty(ref _isSigningOut, value))
            {
                OnIsSigningOutChanged();
            }
        }
    }

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);
        // Clears any previous run first; if it was true, this also notifies the service to stop
        // and resets _exitOnly.
        IsSigningOut = false;

        Options = p.Get<SignOutDialogOptions>("Options");
        var action = p.Get<SignOutDialogAction>("Action");
        // Refreshes labels and buttons for the new options, then syncs with the current service
        // state.
        RaiseChanges();
        CheckState();
        RunAction(action);
    }

    private void OnIsSigningOutChanged()
    {
        if (IsSigningOut)
        {
            // The service receives the exit-only flag at the moment sign-out starts.
            SignOutAwareService.NotifyStartSignOut(_exitOnly);
        }
        else
        {
            // Every stop clears the exit-only choice, so a later sign-out does not inherit it.
            _exitOnly = false;
            SignOutAwareService.NotifyStopSignOut();
        }

        RaiseChanges();
    }

    private void RunAction(SignOutDialogAction action)
    {
        switch (action)
        {
            case SignOutDialogAction.None:
                break;
            case SignOutDialogAction.Skip:
                // For a Skip action, a state other than Complete runs the skip command,
                // which finishes straight away through FinishSignOut.
                if (SignOutAwareService.State != SignOutState.Complete)
                {
                    SkipSigningOutCommand.TryExecute();
                }
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(action), action, null);
        }
    }

    private void RaiseChanges()
    {
        _signOutCommand?.RaiseCanExecuteChanged();
        _exitWithoutSignOutCommand?.RaiseCanExecuteChanged();
        _skipSigningOutCommand?.RaiseCanExecuteChanged();
        // The three display properties are computed, so they need explicit change notifications.
        RaisePropertyChanged(nameof(SignOutButtonLabel));
        RaisePropertyChanged(nameof(ShowExitButton));
        RaisePropertyChanged(nameof(ShowSkipSigningOutButton));

    }

    public void ExitWithoutSignOut()
    {
        if (IsSigningOut)
            return;
        // Sets the flag before StartSignOut so the service learns that this run is exit-only.
        _exitOnly = true;
        StartSignOut();
    }

    public void StartSignOut()
    {
        // Ignores repeat presses while a sign-out is already running.
        if (IsSigningOut)
            return;
        IsSigningOut = true;
        CheckState();
    }

    private void FinishSignOut()
    {
        // Closes the dialog before running the chosen operation; OnClosed therefore unsubscribes
        // and resets the service first.
        Close();
        if (_exitOnly)
        {
            _logger.LogInformation("Skipping sign out");
            Options.ExitWithoutSignOutOperation.Invoke();
        }
        else
        {
            _logger.LogInformation("Finishing sign out");
            Options.EndOperation.Invoke();
        }
    }

    private void SignOutAwareServiceOnStateChanged(object? sender, EventArgs e)
    {
        // Handles state changes through the UI context's dispatch service, so property updates and
        // Close run there and not on the raising thread.
        _uiContext.DispatchService.InvokeAsync(() => { CheckState(); });
    }

    private void CheckState()
    {
        // Error and Pending both clear IsSigningOut, which notifies the service to stop. Complete
        // finishes only once the sign-out has started: before that it means nothing is left to
        // wait for, and the user still chooses. An unrecognised state throws.
        switch (SignOutAwareService.State)
        {
            case SignOutState.Pending:
            case SignOutState.Complete when !IsSigningOut:
                IsSigningOut = false;
                break;
            case SignOutState.InProgress:
                IsSigningOut = true;
                break;
            case SignOutState.Complete:
                FinishSignOut();
                break;
            case SignOutState.Error:
                IsSigningOut = false;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public override void OnClosed()
    {
        base.OnClosed();
        // Unsubscribing before Reset keeps any StateChanged raised by the reset from reaching this
        // closed dialog.
        SignOutAwareService.StateChanged -= SignOutAwareServiceOnStateChanged;
        SignOutAwareService.Reset();
    }
}
