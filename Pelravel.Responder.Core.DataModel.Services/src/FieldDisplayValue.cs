/*
 * Pairs a form element's value with a raw string that the field could not represent, and chooses
 * which one to show. GetDisplayValue prefers the raw text whenever it is non-empty and otherwise
 * returns the normal value. GetDisplayValueWithFallback builds on it and substitutes a default
 * when the chosen string is null or empty. The Has properties treat an empty string the same as
 * null, so an empty raw string never hides a real value.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.DataModel.Services.Form;

/// <summary>
/// Represents a value for a form element.
/// </summary>
/// <remarks>
/// This structure is used to represent the value of a form object, ignoring the static
/// configuration of how the field should be displayed. If a value cannot be displayed according to
/// field definition, then <see cref="Value"/> will be <see langword="null"/> and
/// <see cref="UnrepresentableValue"/> will hold the raw string value. If the value can be
/// displayed, then <see cref="UnrepresentableValue"/> will be null and <see cref="Value"/> will
/// hold the value of the element.
/// </remarks>
public readonly struct FieldDisplayValue
{
    /// <summary>
    /// Both arguments are stored as given, with no check that at most one is set; when both are
    /// non-empty, the display methods show unrepresentableValue.
    /// </summary>
    public FieldDisplayValue(string? value, string? unrepresentableValue)
    {
        Value = value;
        UnrepresentableValue = unrepresentableValue;
    }

    /// <summary>
    /// The value represented as a string or <see langword="null" /> if the value cannot be represented
    /// naturally.
    /// </summary>
    public string? Value { get; }

    /// <summary>
    /// The raw string value is such value exists that could not be represented naturally (<see
    /// cref="Value"/> is <see langword="null"/>).
    /// </summary>
    public string? UnrepresentableValue { get; }

    /// <summary>
    /// <see langword="true"/> if the field has a value or the value could not be represented naturally
    /// (i.e. <see cref="UnrepresentableValue"/> is not <see langword="null"/>). <see
    /// langword="false"/> otherwise.
    /// </summary>
    public bool HasValueOrUnrepresentable => HasValue || HasUnrepresentableValue;

    /// <summary>
    /// <see langword="true"/> if the field could be represented naturally (i.e. <see cref="Value"/>
    /// is not <see langword="null"/>). <see langword="false"/> otherwise.
    /// </summary>
    public bool HasValue => !string.IsNullOrEmpty(Value);

    /// <summary>
    /// <see langword="true"/> if a string value existed but could not be represented naturally (i.e.
    /// <see cref="UnrepresentableValue"/> is not <see langword="null"/>). <see langword="false"/>
    /// otherwise.
    /// </summary>
    public bool HasUnrepresentableValue => !string.IsNullOrEmpty(UnrepresentableValue);

    /// <summary>
    /// Returns the value that should be presented as to the user.
    /// </summary>
    public string? GetDisplayValue()
    {
        // For example, ("Blue", "") returns "Blue", because the empty raw string counts as absent,
        // and (null, "XYZ") returns "XYZ". When both are empty, the result is Value itself, which
        // can be an empty string rather than null.
        return HasUnrepresentableValue ? UnrepresentableValue : Value;
    }

    /// <summary>
    /// Returns the value that should be presented as to the user or
    /// <paramref name="fallbackValue"/> if there is no value to be displayed.
    /// </summary>
    public string? GetDisplayValueWithFallback(string? fallbackValue)
    {
        var value = GetDisplayValue();

        // Empty is treated like null here, so ("", null) with fallback "None" gives "None" rather
        // than an empty string.
        return string.IsNullOrEmpty(value) ? fallbackValue : value;
    }
}
