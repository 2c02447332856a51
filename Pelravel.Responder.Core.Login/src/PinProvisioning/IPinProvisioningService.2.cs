namespace Pelravel.Responder.Core.Login.PinProvisioning;

/// <summary>
/// Provides pin validation and provisioning for pin.
/// </summary>
public interface IPinProvisioningService
{
    /// <summary>
    /// Validate new pin
    /// </summary>
    IList<ValidationType> GetPinValidationErrors(string pin);

    /// <summary>
    /// Validate Confirm new pin
    /// </summary>
    IList<ValidationType> GetConfirmPinValidationErrors(string pin, string confirmPin);

    /// <summary>
    /// Provisions the pin.
    /// The IUserPinStorageService's CanProvisionPin method should be called to establish that the action can execute.
    /// </summary>
    /// <returns>Returns true on successful provisioning. Returns false if the service cannot provision the user's PIN.</returns>
    Task<bool> ProvisionPinAsync(string pin);

    /// <summary>
    /// Returns true when the user has a password but not a PIN or false when the user has a PIN.
    /// </summary>
    Task<bool> RequiresPinProvisioning();
}

public enum ValidationType
{
    EmptyFields,
    MatchingPins,
    OnlyDigits,
    MinimumLength,
    RepeatingDigits,
    SequenceDigits,
    MatchesUsername,
    MatchesPreviousPin,
}
