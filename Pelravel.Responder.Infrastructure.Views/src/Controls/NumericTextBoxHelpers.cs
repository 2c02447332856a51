/*
 * Validates proposed input for a numeric text box: a character filter, a duplicate-decimal test
 * and a misplaced or duplicate minus test, each taking the inserted text, current text and
 * selection.
 */
using System.Text.RegularExpressions;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public static class NumericTextBoxHelpers
    {
        /// <summary>
        /// Matches any run of characters other than digits, '.' and '-'; empty text therefore
        /// passes IsNumber.
        /// </summary>
        private static readonly Regex s_nonNumericRegex = new Regex("[^0-9.-]+");
        private const char NegativeChar = '-';
        private const char DecimalChar = '.';

        public static bool IsAttemptingIllegalNegativeChar(string newText, string currentText, string selectedText,
           int caretIndex)
        {
            // True when the inserted minus lands at the start, or current text already begins with
            // one.
            bool IsNegativeCharFirst()
            {
                return newText.StartsWith(NegativeChar) &&
                           (caretIndex == 0 || selectedText.Length == caretIndex)
                           || (!string.IsNullOrEmpty(currentText) && currentText.StartsWith(NegativeChar) &&
                           (caretIndex > 0 || selectedText.Contains(NegativeChar)));
            }

            bool HasNegativeChar()
            {
                return newText.Contains(NegativeChar) ||
                           (!string.IsNullOrEmpty(currentText) && currentText.Contains(NegativeChar));
            }

            bool HasDuplicateNegativeChar()
            {
                return (newText.StartsWith(NegativeChar)
                        && currentText.Contains(NegativeChar)
                        && !selectedText.Contains(NegativeChar))
                    || (newText.Length > 1 && newText[1..].Contains(NegativeChar));
            }
            // Example: inserting "-" into "12" at caret 1 with no selection gives HasNegativeChar
            // true and IsNegativeCharFirst false, so it is illegal.
            return HasNegativeChar() &&
                (!IsNegativeCharFirst() || HasDuplicateNegativeChar());
        }

        public static bool IsAttemptingDuplicateDecimalChar(string newText, string currentText, string selectedText)
        {
            // Example: "." into "1.5" is a duplicate unless the selection contains the existing
            // '.'.
            return newText.Contains(DecimalChar)
                   && currentText != null
                   && currentText.Contains(DecimalChar)
                   && !selectedText.Contains(DecimalChar);
        }

        public static bool IsNumber(string text)
        {
            return !s_nonNumericRegex.IsMatch(text);
        }
    }
}
