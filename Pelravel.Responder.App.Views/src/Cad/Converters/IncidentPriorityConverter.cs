/*
 * Chooses one of eleven markup-supplied objects from an incident priority held as a string. Only
 * the exact one-character strings "0" through "9" select their own slot. Any other string, such as
 * "10" or " 1", selects PriorityOther.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Pelravel.Responder.App.Views.Cad.Converters;

public class IncidentPriorityConverter : IValueConverter
{
    public object Priority0 { get; set; }
    public object Priority1 { get; set; }
    public object Priority2 { get; set; }
    public object Priority3 { get; set; }
    public object Priority4 { get; set; }
    public object Priority5 { get; set; }
    public object Priority6 { get; set; }
    public object Priority7 { get; set; }
    public object Priority8 { get; set; }
    public object Priority9 { get; set; }
    public object PriorityOther { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null or non-string value fails this pattern and yields null, not PriorityOther.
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
