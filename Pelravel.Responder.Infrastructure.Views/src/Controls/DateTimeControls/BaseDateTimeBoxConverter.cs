/*
 * Defines the contract that lets a date-time text box move between its typed text and dates, times
 * and values. One shared instance per mode is chosen by ConverterForMode. The generic layer adds a
 * typed value and derives RefreshDisplay from a parse followed by a format.
 */
namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

/// <summary>
/// Converts the display value to actual values so that
/// the display can be updated when a new value is given.
/// </summary>
public abstract class BaseDateTimeBoxConverter
{
    /// <summary>
    /// The converters keep no state of their own, so every box of a mode shares one instance.
    /// </summary>
    private static readonly DateTimeBoxDateOnlyConverter s_dateOnlyConverter = new DateTimeBoxDateOnlyConverter();
    private static readonly DateTimeBoxDateTimeConverter s_dateTimeConverter = new DateTimeBoxDateTimeConverter();
    private static readonly DateTimeBoxTimeConverter s_timeConverter = new DateTimeBoxTimeConverter();
    private static readonly DateTimeBoxYearMonthConverter s_yearMonthConverter = new DateTimeBoxYearMonthConverter();

    /// <summary>
    /// Returns the display text after applying a time; modes without a time part return the text
    /// unchanged.
    /// </summary>
    public abstract string DisplayFromTime(string currentDisplay, TimeSpan? time);

    public abstract string DisplayFromDate(string currentDisplay, DateOnly? date);

    public abstract DateOnly? DateFromDisplay(string currentDisplay);

    public abstract TimeSpan? TimeFromDisplay(string currentDisplay);

    /// <summary>
    /// Returns the text re-formatted from the value it parses to, or the text unchanged when it
    /// does not parse.
    /// </summary>
    public abstract string RefreshDisplay(string currentDisplay);

    /// <summary>
    /// Throws ArgumentOutOfRangeException for a mode outside the four handled ones; the same four
    /// cases appear in DateTimeBoxMask.MaskPatternForMode.
    /// </summary>
    public static BaseDateTimeBoxConverter ConverterForMode(DateTimeMode mode)
    {
        return mode switch
        {
            DateTimeMode.Date => s_dateOnlyConverter,
            DateTimeMode.DateTime => s_dateTimeConverter,
            DateTimeMode.Time => s_timeConverter,
            DateTimeMode.YearMonth => s_yearMonthConverter,
            _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, null),
        };
    }
}

public abstract class BaseDateTimeBoxConverter<T> : BaseDateTimeBoxConverter
{
    public abstract T? DisplayToValue(string currentDisplay);

    public abstract string ValueToDisplay(T? value);

    /// <summary>
    /// Example: in date-time mode, complete text that parses is rewritten in the standard timestamp
    /// format, while half-typed text that gives null stays exactly as typed.
    /// </summary>
    public override string RefreshDisplay(string currentDisplay)
    {
        var value = DisplayToValue(currentDisplay);
        return value is null ? currentDisplay : ValueToDisplay(value);
    }
}
