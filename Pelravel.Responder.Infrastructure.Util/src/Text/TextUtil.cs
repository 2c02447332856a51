using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.Util.Text
{
    /// <summary>
    /// Utility functions for working with text values and strings.
    /// </summary>
    public static class TextUtil
    {
        #region Constants

        private const char DefaultEscapeChar = '\\';

        private const char DefaultSeparator = '-';

        #endregion

        /// <summary>
        /// Combines multiple strings, each on separate lines.
        /// </summary>
        /// <remarks>
        /// Equivalent to the non-generic Concat() method of the String class.
        /// Usage ideal for logging code with multiple-lines.
        /// </remarks>
        /// <param name="values">Values .</param>
        /// <returns></returns>
        public static string ConcatenateWithNewlines(this IEnumerable<string> values)
        {
            if (values == null)
            {
                return string.Empty;
            }

            return string.Join(
                Environment.NewLine,
                values.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        /// <summary>
        /// Combines multiple strings, separated by the provided separator.
        /// </summary>
        /// <param name="values">Values .</param>
        /// <param name="separator">The string to separate each string with.</param>
        /// <returns></returns>
        public static string ConcatenateWithSeparator(this IEnumerable<string> values, string separator)
        {
            if (values == null)
            {
                return string.Empty;
            }

            return string.Join(
                separator,
                values.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        /// <summary>
        /// Combines multiple strings, separated by the provided separator.
        /// </summary>
        /// <param name="separator">The string to separate each string with.</param>
        /// <param name="values">Values .</param>
        /// <returns></returns>
        public static string ConcatenateWithSeparator(string separator, params string[] values)
        {
            return values.ConcatenateWithSeparator(separator);
        }

        /// <summary>
        /// Combines two strings separated by the provided separator. 
        /// Any instances of the separator found in the strings will be escaped.
        /// </summary>
        public static string ConcatenateAndEscapeWithSeparator(string text1, string text2, char separator = DefaultSeparator)
        {
            if (string.IsNullOrWhiteSpace(text1) && string.IsNullOrWhiteSpace(text2))
            {
                return string.Empty;
            }

            return EscapeString(text1, separator, DefaultEscapeChar) + separator + EscapeString(text2, separator, DefaultEscapeChar);
        }

        private static string EscapeString(string text, char charToEscape, char escapeChar)
        {
            if (string.IsNullOrWhiteSpace(text) || text.IndexOfAny(new char[] { charToEscape, escapeChar }) < 0)
            {
                return text;
            }

            var result = new System.Text.StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                var curr = text[i];

                if (Equals(curr, charToEscape) || Equals(curr, escapeChar))
                {
                    result.Append(escapeChar);
                }
                result.Append(curr);
            }

            return result.ToString();
        }

        /// <summary>
        /// Extension method to determine if the last character in the string is "newline".
        /// Checks for '\n' and '\r'.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool IsLastCharNewline(this string text)
        {
            return !string.IsNullOrEmpty(text) && (text.Length > 0) && text[^1].IsNewlineChar();
        }

        /// <summary>
        /// Determines if the specified character is a newline character
        /// Checks for '\n' and '\r'.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsNewlineChar(this char c)
        {
            return c == '\n' || c == '\r';
        }

        /// <summary>
        /// Helper to determine if the character is alpha-numeric
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsAlphaNumeric(this char c) => char.IsLetter(c) || char.IsNumber(c);

        /// <summary>
        /// Replaces each group of newlines in the string with a single space.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string RemoveNewlineChars(this string str)
        {
            var retval = new System.Text.StringBuilder();
            var state = false;

            foreach (var c in str)
            {
                if (c.IsNewlineChar())
                {
                    if (state)
                    {
                        continue;
                    }

                    retval.Append(" ");
                    state = true;
                    continue;
                }

                state = false;
                retval.Append(c);
            }

            return retval.ToString();
        }

        /// <summary>
        /// Extension method to determine if the pre-Text is prefix of the Text
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool IsPrefixOf(this string prefix, string text)
        {
            return !string.IsNullOrWhiteSpace(prefix) && !string.IsNullOrWhiteSpace(text) && text.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns the text as Title Case.
        /// </summary>
        /// <returns></returns>
        public static string ToTitleCase(this string text)
        {
            return string.IsNullOrWhiteSpace(text) ? text : CultureInfo.CurrentCulture.TextInfo.ToTitleCase(text);
        }

        /// <summary>
        /// Returns the last count characters of the text, or the whole text when it is shorter.
        /// </summary>
        public static string GetLastCharacters(string text, int count)
        {
            return text?.Length > count ? text[^count..] : text;
        }

        /// <summary>
        /// Simple version of initials - first and last
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ToInitials(this string text)
        {
            var retval = new System.Text.StringBuilder();

            if (!string.IsNullOrWhiteSpace(text))
            {
                var tokens = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if ((tokens.Length > 0))
                {
                    retval.Append(tokens[0][0]);
                }

                if (tokens.Length > 1)
                {
                    retval.Append(tokens[^1][0]);
                }
            }

            return retval.ToString().ToUpper();
        }

        /// <summary>
        /// Split the name into first and last.
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        public static (string first, string last) ToFirstAndLastName(this string fullName)
        {
            string firstName = null;
            string lastName = null;

            if (!string.IsNullOrWhiteSpace(fullName))
            {
                var tokens = fullName.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length > 0)
                {
                    firstName = tokens[0];
                }

                if (tokens.Length > 1)
                {
                    lastName = tokens[^1];
                }
            }

            return (firstName, lastName);
        }
    }
}
