/*
 * Translates a Java date-time formatter pattern into a .NET custom format string. The input is
 * split into runs of one repeated character, each run is mapped on its own, and the results are
 * joined in order. Quote runs switch an escape mode on and off, and while it is on, characters are
 * copied out behind a backslash so .NET treats them as literals. Letters without a mapping, and
 * punctuation, pass through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pelravel.Responder.Infrastructure.Util.Parsing
{
    public class JavaDateTimeFormatterConverter
    {
        private const char JavaEscapeChar = '\'';
        private const char JavaEraChar = 'G';
        private const char JavaAmPm = 'a';
        private const char JavaDayOfWeekText = 'E';
        private const char JavaDayOfWeekLocalized1 = 'e';
        private const char JavaDayOfWeekLocalized2 = 'c';
        private const char JavaNanoSecond = 'S';
        private const char JavaNanoSecond2 = 'n';
        private const char JavaHourOfDay = 'k';
        private const char JavaHourOfAmPm = 'K';
        private const char JavaYear = 'u';
        private const char JavaYear2 = 'Y';

        public static string ToDotNetPattern(string javaFormat)
        {
            // The backreference groups runs of the same character, so yyyy-MM-dd splits into yyyy,
            // -, MM, -, dd. An empty pattern gives no tokens and an empty result.
            var javaTokens = Regex.Matches(javaFormat, @"(.)\1{0,}").Select(x => x.ToString());

            var dotnetTokens = ToDotnetTokens(javaTokens);
            return string.Join("", dotnetTokens);
        }

        private static IEnumerable<string> ToDotnetTokens(IEnumerable<string> javaTokens)
        {
            // This state lasts across tokens: a lone quote sets it and the next lone quote clears
            // it. For example, dd 'at' HH:mm yields dd \a\t HH:mm.
            var inEscapeMode = false;
            foreach (var token in javaTokens)
            {
                var key = token[0];
                string dotnetToken;

                if (inEscapeMode)
                {
                    // A quote run inside escaped text also goes through HandleEscape, so a lone
                    // quote ends the escape and a doubled quote becomes a literal quote.
                    if (key == JavaEscapeChar)
                    {
                        yield return HandleEscape(token, ref inEscapeMode);
                        continue;
                    }

                    // we're in escape mode but not on an escape key - print the raw characters escaped with a backslash
                    foreach (var c in token)
                    {
                        yield return @"\" + c;
                    }

                    continue;
                }

                switch (key)
                {
                    case JavaEscapeChar:
                        dotnetToken = HandleEscape(token, ref inEscapeMode);
                        break;
                    case JavaDayOfWeekText:
                        dotnetToken = HandleDayOfWeekText(token);
                        break;
                    case JavaDayOfWeekLocalized1:
                        dotnetToken = HandleDayOfWeekLocalized(token);
                        break;
                    case JavaDayOfWeekLocalized2:
                        dotnetToken = HandleDayOfWeekLocalized(token);
                        break;
                    case JavaEraChar:
                        dotnetToken = HandleEra(token);
                        break;
                    case JavaAmPm:
                        dotnetToken = HandleAmPm();
                        break;
                    case JavaNanoSecond:
                        dotnetToken = HandleNanoSecond(token);
                        break;
                    case JavaNanoSecond2:
                        dotnetToken = HandleNanoSecond(token);
                        break;
                    case JavaYear:
                        dotnetToken = HandleYear(token);
                        break;
                    case JavaYear2:
                        dotnetToken = HandleYear(token);
                        break;
                    // k and K keep their width and become H and h.
                    case JavaHourOfDay:
                        dotnetToken = new string('H', token.Length);
                        break;
                    case JavaHourOfAmPm:
                        dotnetToken = new string('h', token.Length);
                        break;
                    default:
                        // Letters such as y, M, d, H, m and s, and literal separators such as - or
                        // :, are emitted exactly as they came in.
                        dotnetToken = token;
                        break;
                }

                yield return dotnetToken;
            }
        }

        private static string HandleYear(string javaToken)
        {
            return new string('y', javaToken.Length);
        }

        private static string HandleNanoSecond(string javaToken)
        {
            // .NET custom formats allow at most seven fraction digits, so a nine-letter SSSSSSSSS
            // becomes fffffff.
            var maxSupported = 7;
            var count = javaToken.Length;
            if (count > maxSupported)
                count = maxSupported;

            return new string('f', count);
        }

        private static string HandleAmPm()
        {
            // Any width of a becomes tt, the full AM/PM designator.
            return "tt";
        }

        private static string HandleEra(string javaToken)
        {
            // Every width maps to g, the .NET era specifier.
            return HandleText(javaToken, "g", "g", "g");
        }

        private static string HandleDayOfWeekLocalized(string javaToken)
        {
            // Three or more letters switch to weekday text, and the shorter widths map to d or dd.
            if (javaToken.Length >= 3)
                return HandleDayOfWeekText(javaToken);

            if (javaToken.Length == 2)
                return "dd";

            return "d";
        }

        private static string HandleDayOfWeekText(string javaToken)
        {
            return HandleText(javaToken, "ddd", "dddd", "ddd");
        }

        private static string HandleText(string javaToken, string shortForm, string longForm, string narrowForm)
        {
            // Width 4 gives the long form and width 5 the narrow form, while widths 1 to 3 and 6
            // or more fall through to the short form. For E, EEEE becomes dddd and EEE becomes
            // ddd.
            if (javaToken.Length == 5)
                return narrowForm;

            if (javaToken.Length == 4)
                return longForm;

            return shortForm;
        }

        private static string HandleEscape(string javaToken, ref bool inEscapeMode)
        {
            // A lone quote flips escape mode and prints nothing. A run of two or more quotes emits
            // the escaped quote \' and leaves the mode unchanged, so '' yields one literal quote.
            if (javaToken.Length == 1)
            {
                inEscapeMode = !inEscapeMode;
                return string.Empty;
            }

            return @"\'";
        }
    }
}
