/*
 * Formats a FileSize as text with a unit through FileSizeUtil, for one-way display.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.Util.File;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

public class FileSizeDisplayValueConverter : IValueConverter
{
    private const int DefaultDecimalPlaces = 2;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is FileSize fileSize
            ? FileSizeUtil.ToStringWithUnit(fileSize, parameter is int decimalPlaces ? decimalPlaces : DefaultDecimalPlaces)
            : string.Empty;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
