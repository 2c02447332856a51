/*
 * Central lookup for mask patterns: a set of separator chars, a map from each pattern char to its
 * validator, and the currency symbol of DateResourceManager.ValidCulture. TextBoxMask asks it
 * whether a pattern char or a typed char is a separator and whether a typed char fits a slot; any
 * pattern char missing from the map accepts nothing.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.Infrastructure.Views.Controls.TextEntryControls;

public static class TextBoxMaskPatternInfo
{
    private static readonly HashSet<char> s_separators;
    private static readonly Dictionary<char, Func<char, bool>> s_patternValidation;

    static TextBoxMaskPatternInfo()
    {
        s_separators = InitialiseSeparators();
        s_patternValidation = InitialisePatternValidation();
    }

    // Public
    // -------------------
    public static bool IsSeparator(char c) => s_separators.Contains(c);
    public static bool IsCurrency(char c) => Equals(c, '$');
    public static bool IsPattern(char c) => s_patternValidation.ContainsKey(c);

    public static bool IsValidInputForPattern(char patternChar, char input)
    {
        
        return s_patternValidation.TryGetValue(patternChar, out var validationFunc) && validationFunc(input);
    }


    public static string GetCurrencySymbol()
    {
        return DateResourceManager.ValidCulture.NumberFormat.CurrencySymbol;
    }

    // Private Static Methods
    // -------------------
    private static HashSet<char> InitialiseSeparators()
    {
        // '-' and ' ' are separators and also valid input for '#' and the optional slots;
        // TextBoxMask tests IsSeparator first, so typing either is treated as a separator.
        return new()
        {
            SlashSeparator,
            DashSeparator,
            ColonSeparator,
            WhitespaceSeparator,
            PeriodSeparator,
            CommaSeparator,
            CurrencySeparator
        };
    }

    private static Dictionary<char, Func<char, bool>> InitialisePatternValidation()
    {
        // '0' takes a digit, '9' a digit or whitespace, '#' a digit, whitespace, '+' or '-', 'L'
        // an ASCII letter, '?' an ASCII letter or whitespace, '&' printable ASCII, 'C' printable
        // ASCII or whitespace, 'A' any letter or digit, and 'a' the same or whitespace.
        return new()
        {
            [RequiredNumberChar] = ValidateDigitRequired,
            [OptionalNumberChar] = ValidateDigitOptional,
            [PlusMinusNumberOptionalChar] = ValidateDigitPlusMinusOptional,
            [RequiredLetterChar] = ValidateLetterRequired,
            [OptionalLetterChar] = ValidateLetterOptional,
            [RequiredCharChar] = ValidateCharacterRequired,
            [OptionalCharChar] = ValidateCharacterOptional,
            [RequiredAlphaNumChar] = ValidateAlphaNumericRequired,
            [OptionalAlphaNumChar] = ValidateAlphaNumericOptional,
        };
    }

    // Private validation methods
    // ==============================
    private static bool ValidateDigitRequired(char c) => char.IsDigit(c);
    /// <summary>
    /// The optional variants differ from the required ones only by also accepting whitespace;
    /// nothing here makes a required slot mandatory.
    /// </summary>
    private static bool ValidateDigitOptional(char c) => char.IsDigit(c) || char.IsWhiteSpace(c);
    private static bool ValidateDigitPlusMinusOptional(char c) => char.IsDigit(c) || char.IsWhiteSpace(c) || Equals(c, '+') || Equals(c, '-');
    private static bool ValidateLetterRequired(char c) => IsAscii(c) && char.IsLetter(c);
    private static bool ValidateLetterOptional(char c) => (IsAscii(c) && char.IsLetter(c)) || char.IsWhiteSpace(c);
    private static bool ValidateCharacterRequired(char c) => IsAscii(c);
    private static bool ValidateCharacterOptional(char c) => IsAscii(c) || char.IsWhiteSpace(c);
    /// <summary>
    /// Unlike the letter validators, this accepts non-ASCII letters and digits, since char.IsLetter
    /// and char.IsDigit cover all of Unicode.
    /// </summary>
    private static bool ValidateAlphaNumericRequired(char c) => IsAlphanumeric(c);
    private static bool ValidateAlphaNumericOptional(char c) => IsAlphanumeric(c) || char.IsWhiteSpace(c);
    /// <summary>
    /// 33 to 126 is printable ASCII without the space.
    /// </summary>
    private static bool IsAscii(char c) => c >= 33 && c <= 126;
    private static bool IsAlphanumeric(char c) => char.IsLetter(c) || char.IsDigit(c);

    // Constants
    // ---------------
    private const char SlashSeparator = '/';
    private const char DashSeparator = '-';
    private const char ColonSeparator = ':';
    private const char WhitespaceSeparator = ' ';
    private const char PeriodSeparator = '.';
    private const char CommaSeparator = ',';
    /// <summary>
    /// '$' also marks a currency slot in a pattern; TextBoxMask checks that before treating it as a
    /// separator.
    /// </summary>
    private const char CurrencySeparator = '$';

    private const char RequiredNumberChar = '0';
    private const char OptionalNumberChar = '9';
    private const char PlusMinusNumberOptionalChar = '#';
    private const char RequiredLetterChar = 'L';
    private const char OptionalLetterChar = '?';
    private const char RequiredCharChar = '&';
    private const char OptionalCharChar = 'C';
    private const char RequiredAlphaNumChar = 'A';
    private const char OptionalAlphaNumChar = 'a';
}
