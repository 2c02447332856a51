/*
 * Formats an integer count as badge text capped at "99+", either as a plain number or, in overflow
 * mode, with a leading plus sign. The mode is a private flag that only the two static properties
 * set, and each of them builds a new instance on every access.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Pelravel.Responder.Infrastructure.Views.Converters
{
    public class CountDisplayConverter : IValueConverter
    {
        private bool _isOverflow;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int count;
            if (value is int i)
            {
                count = i;
            }
            else
            {
                // Any value that is not an int, null included, shows as empty text.
                return string.Empty;
            }

            return _isOverflow ? ToOverflowDisplayString(count) : ToCountDisplayString(count);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Zero, negatives and null fall to the empty case, so no badge text shows; for example 5
        /// gives "+5" and 150 gives "99+".
        /// </summary>
        public static string ToOverflowDisplayString(int? count)
        {
            string result = count switch
            {
                > 99 => "99+",
                > 0 => $"+{count}",
                _ => string.Empty
            };

            return result;
        }

        /// <summary>
        /// Unlike the overflow form, zero shows as "0"; negatives give empty text.
        /// </summary>
        public static string ToCountDisplayString(int count)
        {
            string result = count switch
            {
                > 99 => "99+",
                >= 0 => $"{count}",
                _ => string.Empty
            };

            return result;
        }

        public static CountDisplayConverter OverflowConverter => new CountDisplayConverter
        {
            _isOverflow = true
        };

        public static CountDisplayConverter CountConverter => new CountDisplayConverter
        {
            _isOverflow = false
        };
    }
}
