/*
 * Converts an incident priority string into one of eleven configured objects of any type. The
 * result is chosen by exact match on the single digits "0" to "9", the same set the priority
 * template selector starts with.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Pelravel.Responder.Cad.Views.Converters;

public class IncidentPriorityConverter : IValueConverter
{
    public object? Priority0 { get; set; }
    public object? Priority1 { get; set; }
    public object? Priority2 { get; set; }
    public object? Priority3 { get; set; }
    public object? Priority4 { get; set; }
    public object? Priority5 { get; set; }
    public object? Priority6 { get; set; }
    public object? Priority7 { get; set; }
    public object? Priority8 { get; set; }
    public object? Priority9 { get; set; }
    /// <summary>
    /// Returned for any other string, such as "10", "A" or the empty string, because only exact
    /// single-digit strings match.
    /// </summary>
    public object? PriorityOther { get; set; }

    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A value that is not a string, such as null or an int 3, returns null rather than
        // PriorityOther.
        if (value is string priority)
        {
            return priority switch
            {
                "0" => Priority0,
                "1" => Priority1,
                "2" => Priority2,
                "3" => Priority3,
                "4" => Priority4,
                "5" => Priority5,
                "6" => Priority6,
                "7" => Priority7,
                "8" => Priority8,
                "9" => Priority9,
                _ => PriorityOther
            };
        }
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
