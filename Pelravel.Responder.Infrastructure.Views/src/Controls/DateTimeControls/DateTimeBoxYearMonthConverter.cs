/*
 * Converts between year-and-month text and a DateTimeOffset for the year-month box, which has no
 * day or time. The value is always the first of the month at midnight with zero offset, and time
 * input leaves the text unchanged.
 */
using Pelravel.Responder.Infrastructure.Util.Date;
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

public class DateTimeBoxYearMonthConverter : BaseDateTimeBoxConverter<DateTimeOffset?>
{
    public override string DisplayFromTime(
        string currentDisplay,
        TimeSpan? time)
    {
        // The display has no time part, so a time change leaves it as typed.
        return currentDisplay;
    }

    public override string DisplayFromDate(
        string currentDisplay,
        DateOnly? date)
    {
        return ValueToDisplay(date.ToLocalDateTime());
    }

    public override DateOnly? DateFromDisplay(string currentDisplay)
    {
        var dateTime = DisplayToValue(currentDisplay);
        return dateTime is null ? null : DateOnly.FromDateTime(dateTime.Value.DateTime);
    }

    public override TimeSpan? TimeFromDisplay(string currentDisplay)
    {
        // Always midnight, since this mode carries no time of day.
        return TimeSpan.Zero;
    }

    public override DateTimeOffset? DisplayToValue(string currentDisplay)
    {
        // Text that does not parse gives null, which RefreshDisplay treats as "leave the typed
        // text alone".
        if (YearMonth.TryParseFromEdit(currentDisplay, out YearMonth yearMonth))
        {
            return new DateTimeOffset(
                yearMonth.Year, yearMonth.Month, 1, 0, 0, 0,
                TimeSpan.Zero);
        }

        return null;
    }

    /// <summary>
    /// Only the year and month of the value are shown, in the resource year-month format.
    /// </summary>
    public override string ValueToDisplay(DateTimeOffset? value)
    {
        return value is null
            ? string.Empty
            : new YearMonth(
                value.Value.Year,
                value.Value.Month).ToString(
                DateResourceManager.DateTime_YearMonth);
    }
}
