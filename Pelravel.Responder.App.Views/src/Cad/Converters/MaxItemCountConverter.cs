/*
 * Caps a displayed count at MaxCount, which defaults to 99. For example, 150 becomes the string
 * "99+". An int of 99 or less, and any non-int value, passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Pelravel.Responder.App.Views.Cad.Converters;

public class MaxItemCountConverter : IValueConverter
{
    public int MaxCount { get; set; } = 99;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is int count && count > MaxCount)
        {
            return $"{MaxCount}+";
        }
        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
