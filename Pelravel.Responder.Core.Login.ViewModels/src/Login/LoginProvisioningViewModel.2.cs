/*
 * PIN setup screen. The provisioning service validates the new PIN and then its confirmation. The
 * first error of each is exposed as a nullable ValidationType, with matching Has* flags for the
 * view. SubmitAsync checks the PIN rules, then the confirmation, and asks the manager to provision
 * the PIN only when both pass. Switching to or from the confirm step clears both errors.
 */
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.PinProvisioning;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Biometrics.Services;

namespace Pelravel.Responder.Core.Login.ViewModels.Login
{
    public class LoginProvisioningViewModel : BaseLoginViewModel
    {
        private readonly IPinProvisioningService _pinProvisioningService;
        private ValidationType? _pinError;
        private ValidationType? _confirmPinError;
        private bool _isConfirmingPin;

        public ValidationType? PinError
        {
            get => _pinError;
            set
            {
                if (SetProperty(ref _pinError, value))
                {
                    // HasPinError is derived, so it needs its own notification whenever PinError
                    // actually changes.
                    RaisePropertyChanged(nameof(HasPinError));
                }
            }
        }
        public bool HasPinError => PinError.HasValue;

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
        public bool HasConfirmPinError => ConfirmPinError.HasValue;

        public bool IsConfirmingPin
        {
            get => _isConfirmingPin;
            set
            {
                if (SetProperty(ref _isConfirmingPin, value))
                {
                    // Raised here as well as by ClearErrors, because ClearErrors raises it only if
                    // the confirm error actually changes.
                    RaisePropertyChanged(nameof(HasConfirmPinError));
                    ClearErrors();
                }
            }
        }

        public LoginProvisioningViewModel(ILogger<LoginProvisioningViewModel> logger, ILoginViewModelNavigationManager loginViewModel,
            IPinProvisioningService pinProvisioningService, IGlobalPreferencesService globalPreferencesService, IAgencyInfoService agencyInfoService,
            IBiometricsService biometricsService) : base(logger, loginViewModel, globalPreferencesService, agencyInfoService, biometricsService)
        {
            _pinProvisioningService = pinProvisioningService;
        }

        public bool ValidatePin(string pin)
        {
            // Both errors are cleared first so a stale confirmation error never sits beside a new
            // PIN result. Only the first error is kept: if the service reports two, the view sees
            // just the first.
            ClearErrors();
            var validationResults = _pinProvisioningService.GetPinValidationErrors(pin);

            if (validationResults.Any())
            {
                PinError = validationResults.First();
                return false;
            }

            return true;
        }

        public async Task SubmitAsync(string pin, string confirmPin)
        {
            if (ValidatePin(pin))
            {
                // The confirmation is checked only after the PIN itself passes.
                var errors = _pinProvisioningService.GetConfirmPinValidationErrors(pin, confirmPin);

                if (errors.Any())
                {
                    ConfirmPinError = errors.First();
                    // Returning here skips provisioning and leaves ConfirmPinError set for the
                    // view.
                    return;
                }

                // Reached only when neither check produced an error.
                await LoginViewModelManager.ProvisionPinAsync(pin);
            }
        }

        public void ClearErrors()
        {
            PinError = null;
            // Each setter raises its Has* notification only if the value changed.
            ConfirmPinError = null;
        }
    }
}
