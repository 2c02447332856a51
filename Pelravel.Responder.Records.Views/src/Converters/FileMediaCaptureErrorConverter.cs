/*
 * Picks one of three objects set in markup according to a file capture error. It is one-way only.
 * A value that is not an error gives null, and an undefined enum value throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Core.Media.Capture.File;

namespace Pelravel.Responder.Records.Views.Converters
{
    public class FileMediaCaptureErrorConverter : IValueConverter
    {
        /// <summary>
        /// None is the object shown when capture has no error. Like the other two properties, it is
        /// null until assigned.
        /// </summary>
        public object None { get; set; }
        public object ExceedsFileSize { get; set; }
        public object Unknown { get; set; }

        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            // Null or differently typed input skips this block and returns null. Unlike other
            // converters here, there is no property to fall back to.
            if (value is FileMediaCaptureError error)
            {
                return error switch
                {
                    FileMediaCaptureError.None => None,
                    FileMediaCaptureError.ExceedsFileSize => ExceedsFileSize,
                    FileMediaCaptureError.Unknown => Unknown,
                    _ => throw new ArgumentOutOfRangeException()
                };
            }

            return null;
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
