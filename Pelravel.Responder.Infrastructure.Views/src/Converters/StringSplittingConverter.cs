using System;
using System.Globalization;
using System.Windows.Data;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

/// <summary>
/// Splits a string <see cref="SplitPosition"/> characters before its end.
/// Returns the first part when <see cref="ReturnedPart"/> is 0, otherwise the second part
/// </summary>
public class StringSplittingConverter : IValueConverter
{
    public int SplitPosition { get; set; }
    public int ReturnedPart { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is string strValue && SplitPosition >= 0 && strValue.Length >= SplitPosition)
        {
            var part1 = strValue[..^SplitPosition];
            var part2 = strValue[^SplitPosition..];

            return ReturnedPart == 0 ? part1 : part2;
        }

        return string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
