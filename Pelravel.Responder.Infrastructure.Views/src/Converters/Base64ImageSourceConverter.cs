/*
 * Turns a base64 string into a bitmap for binding; a non-string value, or text that does not
 * decode or load as an image, gives null, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

public class Base64ImageSourceConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            if (value is string imageString)
            {
                using var stream = new MemoryStream(System.Convert.FromBase64String(imageString));
                // OnLoad decodes the whole image now, so the stream can be disposed when this
                // block ends.
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
        catch (Exception)
        {
        }

        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
