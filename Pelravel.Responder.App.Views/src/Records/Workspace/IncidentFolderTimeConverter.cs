/*
 * Multi-value converter that formats a timestamp for display. With exactly two bound values, a
 * DateTimeOffset followed by a bool picks between a date-and-time text and a time-only text. The
 * chosen text can then be wrapped by StringFormat.
 */
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.App.Views.Records.Workspace;

public class IncidentFolderTimeConverter : IMultiValueConverter
{
    /// <summary>
    /// Composite format with {0} for the time text; null or empty leaves the text unchanged.
    /// </summary>
    public string StringFormat { get; set; }
    
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values.Length == 2)
        {
            if (values[0] is DateTimeOffset dateTimeOffset
                && values[1] is bool visible)
            {
                // A false flag selects the longer date, month and time form; true selects time
                // only.
                if (!visible)
                {
                    return GetDisplayText(dateTimeOffset.ToDateMonthWithTimeDayDisplayValue());
                }

                return GetDisplayText(dateTimeOffset.ToTimeDisplayValue());
            }
        }
        
        // Reached when the second value is not a bool, such as null; the time-only form is used.
        // Any other value count returns null.
        if (values.Length == 2)
        {
            if (values[0] is DateTimeOffset dateTimeOffset)
            {
                return GetDisplayText(dateTimeOffset.ToTimeDisplayValue());
            }
        }

        return null;
    }

    private string GetDisplayText(string date)
    {
        if (!string.IsNullOrEmpty(this.StringFormat))
        {
            // With StringFormat "Due {0}" and text T, the result is "Due T". A format that refers
            // to {1} throws FormatException.
            return string.Format(StringFormat, date);
        }
        
        return date;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
