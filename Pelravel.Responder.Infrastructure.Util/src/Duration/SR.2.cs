/*
 * Holds message templates for numeric overflow and bad-format errors, and fills them in using the
 * current culture.
 */
using System.Globalization;

namespace Pelravel.Responder.Infrastructure.Util.Duration
{
    internal class SR
    {
        public const string XmlConvert_Overflow = "Value '{0}' was either too large or too small for {1}.";
        public const string XmlConvert_BadFormat = "The string '{0}' is not a valid {1} value.";

        internal static string Format(string resourceFormat, params object[] args)
        {
            // A null args array returns the template as written, with its placeholders left in
            // place.
            if (args != null)
            {
                return string.Format(CultureInfo.CurrentCulture, resourceFormat, args);
            }

            return resourceFormat;
        }
    }
}
