/*
 * Maps a DialogType to one of three objects set as properties in XAML; conversion back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

public class DialogTypeConverter : IValueConverter
{
    /// <summary>
    /// Returned as is, so an unset property makes Convert return null for that dialog type.
    /// </summary>
    public object FullHeight { get; set; }
    public object FullSize { get; set; }
    public object AutoHeight { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is DialogType type
            ? type switch
            {
                DialogType.FullHeight => FullHeight,
                DialogType.FullSize => FullSize,
                DialogType.AutoHeight => AutoHeight,
                _ => throw new ArgumentOutOfRangeException()
            }
            : FullHeight;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
