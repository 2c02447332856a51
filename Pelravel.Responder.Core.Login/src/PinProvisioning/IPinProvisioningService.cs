/*
 * Checks a new PIN and its confirmation, returning every broken rule as a ValidationType list. It
 * also stores the PIN and reports whether one still needs setting up.
 */
namespace Pelravel.Responder.Core.Login.PinProvisioning;

public interface IPinProvisioningService
{
    IList<ValidationType> GetPinValidationErrors(string pin);

    IList<ValidationType> GetConfirmPinValidationErrors(string pin, string confirmPin);

    Task<bool> ProvisionPinAsync(string pin);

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
    MatchesPreviousPin
}
