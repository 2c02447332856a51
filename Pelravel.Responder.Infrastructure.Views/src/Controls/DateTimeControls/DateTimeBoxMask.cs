/*
 * Applies a date or time format pattern as an input mask. Each format letter accepts a digit and
 * every other pattern character is a fixed separator. When the caret leaves a two-digit field, the
 * field is completed: a single digit that can only be a units digit is moved right behind a
 * leading zero and the caret jumps to the next field, and gaps are filled with zeros. The
 * per-letter rules live in DateTimeBoxMaskPatternInfo, and MaskPatternForMode picks the pattern
 * from resources for each mode.
 */
using Pelravel.Responder.Infrastructure.Util.Date;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.Views.Controls.TextEntryControls;

namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

public class DateTimeBoxMask
    : TextBoxMask
{
    private const char Zero = '0';

    public DateTimeBoxMask(string datePattern)
        : base(datePattern)
    {
    }

    /// <summary>
    /// True only when index lies in the pattern and the pattern letter there accepts inputChar.
    /// </summary>
    public override bool IsValidInputForPattern(int index, char inputChar)
    {
        return IsInputInRange(index)
               && DateTimeBoxMaskPatternInfo.IsValidInputForPattern(
                   Pattern[index],
                   inputChar);
    }

    public override bool IsPatternAtIndex(int index)
    {
        return IsInputInRange(index)
               && DateTimeBoxMaskPatternInfo.IsPattern(Pattern[index]);
    }

    /// <summary>
    /// Completes the field at currentIndex before the caret moves on and sets nextIndex to where
    /// input continues. Separators and year positions are left as they are. '_' marks a position
    /// not yet entered. Only the first and last positions of the field's range are read or written.
    /// </summary>
    protected override void FinaliseCurrentInput(
        int currentIndex,
        out int nextIndex)
    {
        nextIndex = FindNextValidInputIndex(currentIndex);

        if (IsSeparatorAtIndex(currentIndex) || IsDateTypeAtIndex(currentIndex, 'y'))
        {
            return;
        }

        TextBoxMaskPatternRange patternRange = PatternRanges[currentIndex];
        var startInput = Input[patternRange.StartIndex];
        var endInput = Input[patternRange.EndIndex];

        // Leaving the first digit: a value above the field's largest tens digit is final on its
        // own. Example: typing 5 in an empty month turns "5_" into "05" and moves the caret past
        // the next separator.
        if (currentIndex == patternRange.StartIndex)
        {
            if (endInput == '_'
                && (int)char.GetNumericValue(startInput) >
                DateTimeBoxMaskPatternInfo.MaxSingleEnteredValue(
                    patternRange.Pattern))
            {
                Input[patternRange.StartIndex] = Zero;
                Input[patternRange.EndIndex] = startInput;

                nextIndex = FindNextSeparatorIndex(nextIndex) + 1;
            }
        }
        else
        {
            // Leaving the second digit: "__" becomes "00", "_7" becomes "07" and "3_" becomes
            // "03".
            if (startInput == '_' && endInput == '_')
            {
                Input[patternRange.StartIndex] = Zero;
                Input[patternRange.EndIndex] = Zero;
            }
            else if (startInput == '_')
            {
                Input[patternRange.StartIndex] = Zero;
            }
            else if (endInput == '_')
            {
                Input[patternRange.StartIndex] = Zero;
                Input[patternRange.EndIndex] = startInput;
            }
        }
    }

    private bool IsDateTypeAtIndex(int index, char type)
    {
        return IsInputInRange(index) && Equals(Pattern[index], type);
    }

    /// <summary>
    /// Throws ArgumentOutOfRangeException for a mode outside the four handled ones, matching
    /// BaseDateTimeBoxConverter.ConverterForMode.
    /// </summary>
    public static string MaskPatternForMode(DateTimeMode mode)
    {
        return mode switch
        {
            DateTimeMode.Date => DateResourceManager.DateTime_DateShort,
            DateTimeMode.DateTime => DateResourceManager.DateTime_Timestamp,
            DateTimeMode.Time => DateResourceManager.DateTime_24HourTime,
            DateTimeMode.YearMonth => DateResourceManager.DateTime_YearMonth,
            _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, null),
        };
    }
}

/// <summary>
/// Holds the rules for each format letter used by DateTimeBoxMask: which letters are input
/// positions, which characters they accept, and the largest digit that can stand first in a
/// two-digit field.
/// </summary>
public static class DateTimeBoxMaskPatternInfo
{
    internal const char DayChar = 'd';
    internal const char MonthChar = 'M';
    internal const char YearChar = 'y';
    internal const char Hour12Char = 'h';
    internal const char Hour24Char = 'H';
    internal const char MinuteChar = 'm';
    internal const char SecondChar = 's';

    /// <summary>
    /// Maps each format letter to its input check; a letter missing from this map is treated as a
    /// separator.
    /// </summary>
    private static readonly Dictionary<char, Func<char, bool>> s_patternValidation;

    static DateTimeBoxMaskPatternInfo()
    {
        s_patternValidation = InitialisePatternValidation();
    }

    public static bool IsPattern(char c) => s_patternValidation.ContainsKey(c);

    public static bool IsValidInputForPattern(
        char patternChar,
        char input)
    {
        return s_patternValidation.TryGetValue(patternChar, out Func<char, bool>? validation)
               && validation(input);
    }

    /// <summary>
    /// Letters without a limit, such as the year, return int.MaxValue, so a single digit there is
    /// never padded with a leading zero.
    /// </summary>
    public static int MaxSingleEnteredValue(char patternChar)
    {
        return patternChar switch
        {
            DayChar => 3, // greater than 3 can't be tens
            MonthChar => 1, // greater than 1 can't be tens
            Hour12Char => 1, // greater than 1 can't be tens
            Hour24Char => 2, // greater than 2 can't be tens
            MinuteChar => 5, // greater than 5 can't be tens
            SecondChar => 5, // greater than 5 can't be tens
            _ => int.MaxValue,
        };
    }

    private static Dictionary<char, Func<char, bool>> InitialisePatternValidation()
    {
        return new Dictionary<char, Func<char, bool>>
        {
            { DayChar, ValidateDateRequired },
            { MonthChar, ValidateDateRequired },
            { YearChar, ValidateDateRequired },
            { Hour12Char, ValidateDateRequired },
            { Hour24Char, ValidateDateRequired },
            { MinuteChar, ValidateDateRequired },
            { SecondChar, ValidateDateRequired },
        };
    }

    /// <summary>
    /// Every format letter accepts any character that char.IsNumber reports as numeric.
    /// </summary>
    private static bool ValidateDateRequired(char c)
    {
        return char.IsNumber(c);
    }
}
