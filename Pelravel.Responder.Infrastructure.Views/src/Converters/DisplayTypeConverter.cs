/*
 * Picks one of three XAML-assigned objects by DisplayType, letting a view switch between full,
 * master and details display; conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

public class DisplayTypeConverter : IValueConverter
{
    public object Full { get; set; }
    public object Master { get; set; }
    public object Details { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is DisplayType type
            ? type switch
            {
                DisplayType.Full => Full,
                DisplayType.Master => Master,
                DisplayType.Details => Details,
                _ => throw new ArgumentOutOfRangeException()
            }
            : Full;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
