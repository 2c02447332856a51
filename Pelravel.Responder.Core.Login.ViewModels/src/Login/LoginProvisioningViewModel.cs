/*
 * Backs the PIN setup screen. Submit first checks the PIN against the provisioning service's
 * rules, then checks the confirmation against the PIN, and provisions through the navigation
 * manager only when both checks come back empty. Each error property shows only the first
 * validation error and raises its matching Has flag so the view can show or hide it. Switching
 * into or out of confirmation mode clears both errors.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.PinProvisioning;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Biometrics.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Core.Login.ViewModels.Login;

public class LoginProvisioningViewModel : BaseLoginViewModel
{
    private readonly IPinProvisioningService _pinProvisioningService;
    private ValidationType? _pinError;
    private ValidationType? _confirmPinError;
    private bool _isConfirmingPin;

    public LoginProvisioningViewModel(
        ILogger<LoginProvisioningViewModel> logger,
        IUiContext uiContext,
        ILoginViewModelNavigationManager loginViewModel,
        IPinProvisioningService pinProvisioningService,
        IGlobalPreferencesService globalPreferencesService,
        IAgencyInfoService agencyInfoService,
        IBiometricsService biometricsService)
        : base(logger, uiContext, loginViewModel, globalPreferencesService, agencyInfoService, biometricsService)
    {
        _pinProvisioningService = pinProvisioningService;
    }

    public ValidationType? PinError
    {
        get => _pinError;
        set
        {
            if (SetProperty(ref _pinError, value))
            {
                // HasPinError is derived, so it must be raised here, or the view would keep
                // showing a stale error state.
                RaisePropertyChanged(nameof(HasPinError));
            }
        }
    }

    public bool HasPinError => PinError != null;

    public ValidationType? ConfirmPinError
    {
        get => _confirmPinError;
        set
        {
            if (SetProperty(ref _confirmPinError, value))
            {
                RaisePropertyChanged(nameof(HasConfirmPinError));
            }
        }
    }

    public bool HasConfirmPinError => ConfirmPinError != null;

    public bool IsConfirmingPin
    {
        get => _isConfirmingPin;
        set
        {
            if (SetProperty(ref _isConfirmingPin, value))
            {
                // Besides raising the flag, toggling the mode clears both errors, so errors from
                // the previous step do not carry over.
                RaisePropertyChanged(nameof(HasConfirmPinError));
                ClearErrors();
            }
        }
    }

    /// <summary>
    /// Clears earlier errors first, then reports only the first rule broken; for example, a PIN
    /// that breaks two rules shows just the first one returned.
    /// </summary>
    public bool ValidatePin(string pin)
    {
        ClearErrors();

        var pinValidationResult = _pinProvisioningService.GetPinValidationErrors(pin);

        if (pinValidationResult.Any())
        {
            PinError = pinValidationResult.First();
            return false;
        }

        return true;
    }

    public async Task SubmitAsync(string pin, string confirmPin)
    {
        // The confirmation check runs only after the PIN itself passes, and provisioning is
        // reached only when both result lists are empty.
        if (ValidatePin(pin))
        {
            var confirmValidationResult = _pinProvisioningService.GetConfirmPinValidationErrors(pin, confirmPin);
            if (confirmValidationResult.Any())
            {
                ConfirmPinError = confirmValidationResult.First();
            }
            else
            {
                await LoginViewModelManager.ProvisionPinAsync(pin);
            }
        }
    }

    public void ClearErrors()
    {
        PinError = null;
        ConfirmPinError = null;
    }
}
