/*
 * Renders a bound string as a square QR code image with ZXing; the parameter sets the side length,
 * defaulting to 200.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using ZXing.Windows.Compatibility;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

public class StringToQrCodeConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is string url)
        {
            var length = GetLength(parameter);
            return Generate(url, length);
        }

        // Non-string values, null included, produce no image.
        return null;
    }

    private static int GetLength(object parameter)
    {
        if (parameter is int length)
        {
            return length;
        }

        // A parameter that is not an int is parsed as text; null, other types or unparsable text
        // give 200.
        return int.TryParse(parameter as string, out var result) ? result : 200;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    private BitmapImage Generate(string url, int length)
    {
        // Width and Height both take length and the margin is zero, so no blank border is added
        // around the code.
        var writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions { Height = length, Width = length, NoPadding = true, Margin = 0 }
        };

        using var bitmap = writer.Write(url);

        using var memory = new MemoryStream();

        // The System.Drawing bitmap is written as BMP into the stream, which ImageUtil turns into
        // a WPF image.
        bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);

        return ImageUtil.CreateBitmapImage(memory, length);
    }
}
