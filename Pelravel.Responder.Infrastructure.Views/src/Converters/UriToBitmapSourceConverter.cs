/*
 * Loads a bitmap from a Uri or a URI string for image bindings, returning null for anything else
 * or when creation fails.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

/// <summary>
/// Based on stackoverflow:<br />
/// http://stackoverflow.com/questions/12013902/changing-system-windows-uri-to-system-windows-media-imagesource-using-converter
/// </summary>
public class UriToBitmapSourceConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Exceptions such as a malformed URI string or an unreadable source are swallowed, so the
        // binding gets null instead of failing.
        try
        {
            switch (value)
            {
                case Uri uri:
                    return UriToBitmapSource(uri);
                case string uriString:
                    return UrlStringToBitmapSource(uriString);
            }
        }
        catch (Exception)
        {
            // ignored
        }

        return null;
    }

    private static ImageSource UrlStringToBitmapSource(string uriString) => UriToBitmapSource(new Uri(uriString));

    private static ImageSource UriToBitmapSource(Uri uri)
    {
        var image = new BitmapImage();

        image.BeginInit();
        // OnLoad reads the whole image during EndInit, so the source file or stream is not held
        // open afterwards.
        image.CacheOption = BitmapCacheOption.OnLoad;
        image.UriSource = uri;
        image.EndInit();

        // Freezing makes the image read-only and usable from threads other than the one that
        // created it.
        if (image.CanFreeze)
        {
            image.Freeze();
        }

        return image;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
