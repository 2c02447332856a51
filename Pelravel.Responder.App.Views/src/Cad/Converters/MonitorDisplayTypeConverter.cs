/*
 * Two-way converter between the monitor display mode and two objects supplied in markup. Map is
 * the fallback for null, non-enum and unknown enum values. Converting back returns Tabular only
 * when the value equals the Tabular object; anything else becomes Map.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;

namespace Pelravel.Responder.App.Views.Cad.Converters;

public class MonitorDisplayTypeConverter : IValueConverter
{
    public object Map { get; set; }
    public object Tabular { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is MonitorDisplayType type)
        {
            return type switch
            {
                MonitorDisplayType.Map => Map,
                MonitorDisplayType.Tabular => Tabular,
                _ => Map
            };
        }

        return Map;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return Equals(Tabular, value) ? MonitorDisplayType.Tabular : MonitorDisplayType.Map;
    }
}
