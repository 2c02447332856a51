/*
 * Supplies message templates and a culture-aware formatter for duration conversion errors; {0}
 * receives the offending value and {1} the target type name.
 */
using System.Globalization;

namespace Pelravel.Responder.Infrastructure.Util.Duration
{
    /// <summary>
    /// Minimal replacement for CoreFx's System.SR used by copied Duration code.
    /// </summary>
    internal class SR
    {
        public const string XmlConvert_Overflow = "Value '{0}' was either too large or too small for {1}.";
        public const string XmlConvert_BadFormat = "The string '{0}' is not a valid {1} value.";

        internal static string Format(string resourceFormat, params object[] args)
        {
            // A null args array returns the template unchanged; otherwise placeholders are filled
            // using the current culture.
            if (args != null)
            {
                return string.Format(CultureInfo.CurrentCulture, resourceFormat, args);
            }

            return resourceFormat;
        }
    }
}
