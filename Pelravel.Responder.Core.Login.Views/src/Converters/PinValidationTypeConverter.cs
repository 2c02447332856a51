/*
 * Maps each ValidationType to a display object held in a property of the converter instance, so
 * XAML can supply a message or element for each PIN rule. Convert returns the matching property,
 * returns Unknown for values not listed, and passes input that is not a ValidationType through
 * unchanged. ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Core.Login.PinProvisioning;

namespace Pelravel.Responder.Core.Login.Views.Converters;

public class PinValidationTypeConverter : IValueConverter
{
    /// <summary>
    /// These properties stay null until they are set, and Convert returns whatever they hold, null
    /// included.
    /// </summary>
    public object EmptyFields { get; set; }

    public object MatchingPins { get; set; }

    public object MinimumLength { get; set; }

    public object OnlyDigits { get; set; }

    public object RepeatingDigits { get; set; }

    public object SequenceDigits { get; set; }

    public object MatchesUsername { get; set; }

    public object MatchesPreviousPin { get; set; }

    public object Unknown { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is ValidationType validationType)
        {
            // For example, ValidationType.MinimumLength returns the MinimumLength object.
            return validationType switch
            {
                ValidationType.EmptyFields => EmptyFields,
                ValidationType.MatchingPins => MatchingPins,
                ValidationType.MinimumLength => MinimumLength,
                ValidationType.OnlyDigits => OnlyDigits,
                ValidationType.RepeatingDigits => RepeatingDigits,
                ValidationType.SequenceDigits => SequenceDigits,
                ValidationType.MatchesUsername => MatchesUsername,
                ValidationType.MatchesPreviousPin => MatchesPreviousPin,
                _ => Unknown
            };
        }

        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
