/*
 * Decodes an encoded image held in a byte array into a frozen BitmapImage for use as an image
 * source. Null, non-array and empty input return null, and so does any decoding failure, which is
 * only written to the console. ConvertBack always throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Pelravel.Responder.App.Views.Camera.Converters;

public class ByteArrayToImageSourceConverter : IValueConverter
{
    /// <summary>
    /// Each read creates a new converter, and because it keeps no state, separate instances behave
    /// the same.
    /// </summary>
    public static ByteArrayToImageSourceConverter Default => new();

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        try
        {
            if (value is byte[] { Length: > 0 } data)
            {
                BitmapImage bitmap = new();
                using (MemoryStream stream = new(data))
                {
                    stream.Position = 0;
                    bitmap.BeginInit();
                    // IgnoreImageCache forces a fresh decode instead of reusing a cached image.
                    // OnLoad reads all pixels during EndInit, which is what allows the stream to
                    // be disposed when the using block ends.
                    bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.UriSource = null;
                    bitmap.StreamSource = stream;
                    bitmap.EndInit();

                    // Freezing makes the bitmap immutable, so threads other than the one that
                    // decoded it can use it.
                    if (bitmap.CanFreeze)
                    {
                        bitmap.Freeze();
                    }
                }

                return bitmap;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }

        return null;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
