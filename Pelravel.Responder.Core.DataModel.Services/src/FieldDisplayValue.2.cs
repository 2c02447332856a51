/*
 * Pairs a field's normal text with an alternate text for values that cannot be shown normally, and
 * picks which one to display.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form;

public readonly struct FieldDisplayValue
{
    public FieldDisplayValue(string value, string unrepresentableValue)
    {
        Value = value;
        UnrepresentableValue = unrepresentableValue;
    }

    public string Value { get; }

    public string UnrepresentableValue { get; }

    public bool HasValueOrUnrepresentable => HasValue || HasUnrepresentableValue;

    public bool HasValue => !string.IsNullOrEmpty(Value);

    public bool HasUnrepresentableValue => !string.IsNullOrEmpty(UnrepresentableValue);

    /// <summary>
    /// The unrepresentable text wins whenever it is non-empty, so Value "A" with
    /// UnrepresentableValue "B" displays "B".
    /// </summary>
    public string GetDisplayValue() => HasUnrepresentableValue ? UnrepresentableValue : Value;

    public string GetDisplayValueWithFallback(string fallbackValue)
    {
        var result = GetDisplayValue();

        return string.IsNullOrEmpty(result) ? fallbackValue : result;
    }
}
