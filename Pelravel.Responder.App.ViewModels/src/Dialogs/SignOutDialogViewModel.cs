/*
 * Drives a sign-out dialog by mirroring the sign-out service's state into IsSigningOut and by
 * reacting to the comms authentication state. OnShown reads the options passed under "Options" and
 * syncs with the service. Setting IsSigningOut notifies the service and schedules or hides the
 * skip-signing button. Service events re-run CheckState directly, while comms events are queued on
 * the UI dispatcher and also re-check authentication, which can open a session-expired message.
 * Reaching SignedOut while authenticated closes the dialog and runs EndOperation. OnClosed
 * unsubscribes both handlers and resets the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.ViewModels.Banners;
using Pelravel.Responder.Infrastructure.ViewModels.Comms;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Pelravel.Responder.App.ViewModels.Dialogs
{
  public class SignOutDialogViewModel : BaseDialogViewModel, ISignOutDialog
  {
    private readonly IUiContext       _uiContext;
    private readonly ICommsStateViewModel _commsStateViewModel;

    /// <summary>
    /// Commands are created on first property access, which is why RaiseChanges uses ?. on
    /// _signOutCommand.
    /// </summary>
    private ActionCommand _signOutCommand;
    private ActionCommand _skipSignOutCommand;
    private ActionCommand _skipSigningOutCommand;

    private SignOutDialogOptions _options;
    private bool                 _isSigningOut;
    private bool                 _isAwaitingAuthentication;

    public SignOutDialogViewModel(
      ILogger<SignOutDialogViewModel> logger, ITimeProvider timeProvider,
      IUiContext uiContext, ISignOutAwareService signOutAware, IOfflineBannerViewModel offlineBanner,
      ICommsStateViewModel commsStateViewModel)
      : base(logger)
    {
      _uiContext           = uiContext;
      _commsStateViewModel = commsStateViewModel;

      SignOutAwareService = signOutAware;
      OfflineBanner       = offlineBanner;
      ShowSkipSigningButton = new DelayedUpdaterViewModel<bool>(timeProvider);

      SignOutAwareService.StateChanged += SignOutAwareServiceOnStateChanged;
      _commsStateViewModel.StateChanged += CommsStateViewModelOnStateChanged;
    }

    public ISignOutAwareService SignOutAwareService { get; }

    public IOfflineBannerViewModel OfflineBanner { get; }

    public SignOutDialogOptions Options
    {
      get => _options;
      private set => SetProperty(ref _options, value);
    }

    /// <summary>
    /// Shows the skip button only before signing starts, and only when Options supplies both a
    /// label and an operation.
    /// </summary>
    public bool ShowSkipButton => !IsSigningOut && Options is { SkipLabel: not null, SkipOperation: not null } ;

    public string SignOutButtonLabel => IsSigningOut ? Options.SigningOutLabel : Options.ButtonLabel;

    public DelayedUpdaterViewModel<bool> ShowSkipSigningButton { get; }

    public ActionCommand SignOutCommand => _signOutCommand ?? (_signOutCommand = new ActionCommand(StartSignOut));

    public ActionCommand SkipSignOutCommand =>
      _skipSignOutCommand ?? (_skipSignOutCommand = new ActionCommand(SkipSignOut));

    /// <summary>
    /// Finishes immediately, closing the dialog and running EndOperation, without waiting for the
    /// service to report SignedOut.
    /// </summary>
    public ActionCommand SkipSigningOutCommand =>
      _skipSigningOutCommand ?? (_skipSigningOutCommand = new ActionCommand(FinishSignOut));

    public bool IsSigningOut
    {
      get => _isSigningOut;
      private set
      {
        if (SetProperty(ref _isSigningOut, value))
        {
          OnIsSigningOutChanged();
        }
      }
    }

    public bool IsAwaitingAuthentication
    {
      get => _isAwaitingAuthentication;
      set => SetProperty(ref _isAwaitingAuthentication, value);
    }

    public override void OnShown(NavigationParameters p)
    {
      base.OnShown(p);

      // Setting false when the flag is already false raises nothing, so RaiseChanges is called
      // explicitly once the new Options are in place.
      IsSigningOut = false;
      Options      = p.Get<SignOutDialogOptions>("Options");

      RaiseChanges();

      // The service may already be signing or signed out when the dialog appears, so the dialog
      // syncs with that state straight away.
      CheckState();
    }

    public override void OnPostShown(NavigationParameters p)
    {
      base.OnPostShown(p);

      // This check can open the session-expired message dialog on top of this one.
      CheckForAuthenticationRequired();
    }

    private void OnIsSigningOutChanged()
    {
      if (IsSigningOut)
      {
        // When starting sign out, we delay showing the skip button so as to not accidentally trigger it
        ShowSkipSigningButton.UpdateValueDelayed(true, TimeSpan.FromSeconds(5));

        SignOutAwareService.NotifyStartSignOut();
      }
      else
      {
        ShowSkipSigningButton.UpdateValue(false);

        SignOutAwareService.NotifyStopSignOut();
      }

      RaiseChanges();
    }

    private void RaiseChanges()
    {
      _signOutCommand?.RaiseCanExecuteChanged();

      RaisePropertyChanged(nameof(SignOutButtonLabel));
      RaisePropertyChanged(nameof(ShowSkipButton));
    }

    public void SkipSignOut()
    {
      // Skipping is ignored once sign-out has started.
      if (!IsSigningOut)
      {
        Options.SkipOperation();
      }
    }

    public void StartSignOut()
    {
      // The guard prevents repeated start notifications. CheckState then re-reads the service, so
      // an Idle state turns the flag back to false.
      if (!IsSigningOut)
      {
        IsSigningOut = true;

        CheckState();
      }
    }

    private void FinishSignOut()
    {
      Close();

      Options.EndOperation();
    }

    private void SignOutAwareServiceOnStateChanged(object sender, EventArgs e)
    {
      CheckState();
    }

    private void CommsStateViewModelOnStateChanged(object sender, EventArgs e)
    {
      // Unlike the sign-out service event, comms changes are queued through the UI dispatch
      // service and are not handled on the raising thread.
      _uiContext.DispatchService.InvokeAsync(OnCommsStateChanged);
    }

    private void OnCommsStateChanged()
    {
      CheckState();
      CheckForAuthenticationRequired();
    }

    private void CheckForAuthenticationRequired()
    {
      if (_commsStateViewModel.NotAuthenticated)
      {
        ShowNotAuthenticatedDialog();
        IsAwaitingAuthentication = true;
      }
      else
      {
        IsAwaitingAuthentication = false;
      }
    }

    private void CheckState()
    {
      // Idle sets the flag false and Signing sets it true. SignedOut while authenticated finishes
      // and closes the dialog. SignedOut while not authenticated, or Failed, clears the flag and
      // leaves the dialog open. Any other value throws.
      switch (SignOutAwareService.State)
      {
        case SignOutState.Idle:
          IsSigningOut = false;
          break;
        case SignOutState.Signing:
          IsSigningOut = true;
          break;
        case SignOutState.SignedOut when !_commsStateViewModel.NotAuthenticated:
          FinishSignOut();
          break;
        case SignOutState.SignedOut when _commsStateViewModel.NotAuthenticated:
        case SignOutState.Failed:
          IsSigningOut = false;
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    private void ShowNotAuthenticatedDialog()
    {
       string title = Resources.App_SignOutSessionExpiredTitle;
       string message = Resources.App_SignOutSessionExpiredMessage;

       MessageDialogButton signInButton = new (Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_SignIn, _commsStateViewModel.AuthenticateCommand, MessageButtonStyle.Accept) ;
       MessageDialogButton cancelButton = new(Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Cancel, CloseCommand, MessageButtonStyle.Neutral);
       // The message offers sign-in and cancel, plus a skip button only while ShowSkipButton is
       // true.
       var buttons = new[] { signInButton, cancelButton } as IEnumerable<MessageDialogButton>;

       if (ShowSkipButton)
       {
         var skipButton = new MessageDialogButton(Options.SkipLabel, SkipSignOutCommand, MessageButtonStyle.Neutral);
         buttons = buttons.Append(skipButton);
       }
       _uiContext.DialogService.ShowMessage(title, message, buttons);
    }

    public override void OnClosed()
    {
      base.OnClosed();

      // Detaching the handlers stops the closed dialog from reacting to later state events.
      _commsStateViewModel.StateChanged -= CommsStateViewModelOnStateChanged;
      SignOutAwareService.StateChanged -= SignOutAwareServiceOnStateChanged;

      ShowSkipSigningButton?.Destroy();
      SignOutAwareService.Reset();
    }
  }
}
