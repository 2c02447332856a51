/*
 * Formats a TimeSpan with the parameter as format, dropping one bracketed part when its hour or
 * day component is zero.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

public class TimeSpanToShortStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is TimeSpan time && parameter is string format)
        {
            if (!format.Contains('['))
            {
                return time.ToString(format);
            }

            var startIndex = format.IndexOf('[');
            var endIndex = format.IndexOf(']');

            var optional = format.Substring(startIndex, endIndex - startIndex + 1);

            // The h check wins over d; a bracketed part with neither letter yields an empty
            // string.
            if (optional.ToLower().Contains('h'))
            {
                return FormatConditionally(time.Hours == 0, time, format, optional, startIndex);
            }

            if (optional.ToLower().Contains('d'))
            {
                return FormatConditionally(time.Days == 0, time, format, optional, startIndex);
            }
        }

        return string.Empty;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();

    /// <summary>
    /// For format [h\:]mm\:ss, 0:05:30 has Hours 0, so [h\:] is cut and mm\:ss gives 05:30; 1:05:30
    /// keeps the part without brackets and gives 1:05:30. Hours is the 0–23 component, so a whole
    /// day counts as zero.
    /// </summary>
    private string FormatConditionally(bool removeOptionalFormatCondition, TimeSpan time, string format, string optional, int startIndex) =>
        removeOptionalFormatCondition
            ? time.ToString(format.Remove(startIndex, optional.Length))
            : time.ToString(RemoveSquareBrackets(format));

    private string RemoveSquareBrackets(string str) => str.Replace("[", null).Replace("]", null);
}
