/*
 * Returns whichever of three caller-supplied objects matches a file capture error, so the markup
 * decides what each error shows. A value that is not a FileMediaCaptureError gives null, and an
 * undefined error value throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Core.Media.Capture.File;

namespace Pelravel.Responder.App.Views.Records.Converters
{
    public class FileMediaCaptureErrorConverter : IValueConverter
    {
        /// <summary>
        /// Each property holds what to return for the matching error, and a property left unset
        /// makes that error convert to null.
        /// </summary>
        public object None { get; set; }
        public object ExceedsFileSize { get; set; }
        public object Unknown { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FileMediaCaptureError error)
                return error switch
                {
                    FileMediaCaptureError.None => None,
                    FileMediaCaptureError.ExceedsFileSize => ExceedsFileSize,
                    FileMediaCaptureError.Unknown => Unknown,
                    _ => throw new ArgumentOutOfRangeException()
                };
            // This is reached for null or for a bound value of another type.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
