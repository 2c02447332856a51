/*
 * Maps a bool to the settable TrueValue or FalseValue, and anything else, null included, to
 * NullValue; ConvertBack reverses the mapping by equality and gives null for values that match
 * neither.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

public class BoolConverter : IValueConverter
{
    public object TrueValue { get; set; }
    public object FalseValue { get; set; }
    public object NullValue { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool b)
        {
            return !b ? FalseValue : TrueValue;
        }

        return NullValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // TrueValue is tested first, so if both values are equal the result is true.
        if (Equals(value, TrueValue))
        {
            return true;
        }

        if (Equals(value, FalseValue))
        {
            return false;
        }

        return null;
    }
}
