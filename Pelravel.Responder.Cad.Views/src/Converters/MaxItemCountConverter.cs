/*
 * Caps a displayed item count. An int above MaxCount becomes the string MaxCount followed by "+",
 * and anything else passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
// ReSharper disable MemberCanBePrivate.Global
// ReSharper disable AutoPropertyCanBeMadeGetOnly.Global

namespace Pelravel.Responder.Cad.Views.Converters;

public class MaxItemCountConverter : IValueConverter
{
    public int MaxCount { get; set; } = 99;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is int count)
        {
            // With the default of 99, a count of 100 shows as "99+", while 99 stays the int 99.
            // The result type therefore changes once the cap is passed.
            if (count > MaxCount)
            {
                return $"{MaxCount}+";
            }
        }
        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
