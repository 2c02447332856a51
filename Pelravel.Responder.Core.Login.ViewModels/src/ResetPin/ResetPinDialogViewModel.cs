/*
 * Drives the change-PIN dialog. When the dialog is shown it loads the lock state. On submit it
 * checks the current PIN, then the new PIN, then the confirmation, stopping at the first stage
 * that fails and showing only that stage's first error. Each typed field clears its own error when
 * its text changes, and each error has a computed Has…Error flag for binding. UnlockDateTime holds
 * the lock end time and, while it is set, suppresses current-PIN errors. The PIN is provisioned
 * only when every check passes: success shows a toast and closes the dialog, while failure shows
 * an error toast and leaves it open.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.PinProvisioning;
using Pelravel.Responder.Core.Login.ViewModels.Properties;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.Core.Login.ViewModels.ResetPin;

public class ResetPinDialogViewModel : BaseDialogViewModel
{
    /// <summary>
    /// Seconds the success toast stays before dismissing itself; ProvisionPinAsync is the only
    /// user.
    /// </summary>
    private const double SuccessDismissSeconds = 2;

    private readonly IPinProvisioningService _pinProvisioningService;
    private readonly ILoginViewModelNavigationManager _loginViewModelManager;
    private readonly ILoginManager _loginManager;

    /// <summary>
    /// Created on the first read of SubmitResetPinCommand and reused afterwards, so bindings always
    /// get the same command.
    /// </summary>
    private LoggingActionCommand? _submitResetPinCommand;

    private string? _currentPin;
    private LoginViewModelError? _currentPinError;

    private string? _newPin;
    private ValidationType? _newPinError;

    private string? _confirmNewPin;
    private ValidationType? _confirmNewPinError;

    private DateTime? _unlockDateTime;

    public ResetPinDialogViewModel(
        ILogger<ResetPinDialogViewModel> logger,
        IUiContext uiContext,
        IPinProvisioningService pinProvisioningService,
        ILoginViewModelNavigationManager loginViewModelManager,
        ILoginManager loginManager)
        : base(logger, uiContext)
    {
        _pinProvisioningService = pinProvisioningService;
        _loginViewModelManager = loginViewModelManager;
        _loginManager = loginManager;
    }

    public string? CurrentPin
    {
        get => _currentPin;
        set
        {
            // The error is cleared only when SetProperty reports a change, so setting the same
            // text again keeps a shown error.
            if (SetProperty(ref _currentPin, value))
            {
                CurrentPinError = null;
            }
        }
    }

    public bool HasCurrentPinError => CurrentPinError != null;

    public LoginViewModelError? CurrentPinError
    {
        get => _currentPinError;
        private set
        {
            // HasCurrentPinError has no setter of its own, so it is raised here to stay in step
            // with the error.
            if (SetProperty(ref _currentPinError, value))
            {
                RaisePropertyChanged(nameof(HasCurrentPinError));
            }
        }
    }

    public string? NewPin
    {
        get => _newPin;
        set
        {
            if (SetProperty(ref _newPin, value))
            {
                NewPinError = null;
            }
        }
    }

    public bool HasNewPinError => NewPinError != null;

    public ValidationType? NewPinError
    {
        get => _newPinError;
        private set
        {
            if (SetProperty(ref _newPinError, value))
            {
                RaisePropertyChanged(nameof(HasNewPinError));
            }
        }
    }

    public string? ConfirmNewPin
    {
        get => _confirmNewPin;
        set
        {
            if (SetProperty(ref _confirmNewPin, value))
            {
                ConfirmNewPinError = null;
            }
        }
    }

    public bool HasConfirmNewPinError => ConfirmNewPinError != null;

    public ValidationType? ConfirmNewPinError
    {
        get => _confirmNewPinError;
        private set
        {
            if (SetProperty(ref _confirmNewPinError, value))
            {
                RaisePropertyChanged(nameof(HasConfirmNewPinError));
            }
        }
    }

    public DateTime? UnlockDateTime
    {
        get => _unlockDateTime;
        // Set only through UpdateLocking and cleared only by UnlockElements.
        private set => SetProperty(ref _unlockDateTime, value);
    }

    public LoggingActionCommand SubmitResetPinCommand =>
        _submitResetPinCommand ??= new LoggingActionCommand(_logger,
            UserAction.ResetPinDialogViewModel_SubmitResetPin,
            SubmitResetPin);

    public override async void OnShown(NavigationParameters? p)
    {
        base.OnShown(p);
        // Loads the lock state as the dialog appears, so an existing lock shows before any PIN is
        // typed.
        UpdateLocking(await _loginManager.GetAuthenticationLockInfoAsync());
    }

    public void UnlockElements()
    {
        // Clears the field errors and the lock time together, which returns the dialog to its
        // unlocked, error-free state.
        ClearErrors();
        UnlockDateTime = null;
    }

    private async void SubmitResetPin()
    {
        try
        {
            await ValidateResetAsync(CurrentPin!, NewPin!, ConfirmNewPin!);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Resetting the PIN failed");
            _uiContext.ToastNotificationService.ShowError(Resources.Login_PinResetFailure);
        }
    }

    private async Task<bool> VerifyCurrentPinAsync(string pin)
    {
        // Clearing first removes errors from an earlier submission, so only this attempt's outcome
        // is shown.
        ClearErrors();

        var result = await _loginViewModelManager.AuthenticatePin(pin);
        UpdateLocking(result.LockInfo);

        // While any lock time is held, even one kept from OnShown or an earlier attempt, the field
        // error stays null and the lock is shown instead.
        if (!UnlockDateTime.HasValue)
        {
            CurrentPinError = result.ToLoginError();
        }

        // The result depends only on the error type, not on whether a lock was reported.
        return result.Error == LoginErrorType.None;
    }

    private bool ValidatePin(string pin)
    {
        IList<ValidationType> errors = _pinProvisioningService.GetPinValidationErrors(pin);
        // Only the first reported error is shown; for example, two errors set NewPinError to the
        // first of them.
        if (errors.Any())
        {
            NewPinError = errors.First();
            return false;
        }

        return true;
    }

    private async Task ValidateResetAsync(string currentPin, string newPin, string confirmPin)
    {
        // The && short-circuits, so a wrong current PIN stops before the new PIN is checked, and
        // the confirmation runs only after both pass.
        if (await VerifyCurrentPinAsync(currentPin)
         && ValidatePin(newPin))
        {
            IList<ValidationType> errors = _pinProvisioningService.GetConfirmPinValidationErrors(newPin, confirmPin);
            if (errors.Any())
            {
                ConfirmNewPinError = errors.First();
            }
            else
            {
                await ProvisionPinAsync(newPin);
            }
        }
    }

    private async Task ProvisionPinAsync(string pin)
    {
        // On failure the dialog stays open so the same entries can be submitted again.
        if (await _loginViewModelManager.ProvisionPinAsync(pin))
        {
            _uiContext.ToastNotificationService.ShowSuccess(Resources.Login_PinResetSuccess,
                new ToastConfig
                {
                    AutoDismissPeriod = TimeSpan.FromSeconds(SuccessDismissSeconds)
                });

            Close();
        }
        else
        {
            _uiContext.ToastNotificationService.ShowError(Resources.Login_PinResetFailure);
        }
    }

    private void ClearErrors()
    {
        CurrentPinError = null;
        NewPinError = null;
        ConfirmNewPinError = null;
    }

    private void UpdateLocking(AuthenticationLockInfo? authenticationLockInfo)
    {
        // A null or unlocked result changes nothing, so a lock time set earlier is kept.
        if (authenticationLockInfo is { AccessLocked: true })
        {
            if (authenticationLockInfo.UnlockDate != null)
            {
                UnlockDateTime = authenticationLockInfo.UnlockDate;
            }
        }
    }
}
