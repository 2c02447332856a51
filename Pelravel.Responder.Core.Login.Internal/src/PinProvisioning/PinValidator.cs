/*
 * Pairs a ValidationType with a predicate so callers can report which rules failed. PinValidator
 * checks one PIN, and ConfirmPinValidator checks a PIN against its confirmation. IsValid only
 * invokes the supplied delegate.
 */
using Pelravel.Responder.Core.Login.PinProvisioning;
using System;

namespace Pelravel.Responder.Core.Login.Internal.PinProvisioning;

public class PinValidator(ValidationType type, Func<string, bool> func)
{
    public ValidationType Type { get; } = type;
    private readonly Func<string, bool> _validator = func;

    public bool IsValid(string pin) => _validator(pin);
}

public class ConfirmPinValidator(ValidationType type, Func<string, string, bool> func)
{
    public ValidationType Type { get; } = type;
    private readonly Func<string, string, bool> _validator = func;

    public bool IsValid(string pin, string confirmPin) => _validator(pin, confirmPin);
}
