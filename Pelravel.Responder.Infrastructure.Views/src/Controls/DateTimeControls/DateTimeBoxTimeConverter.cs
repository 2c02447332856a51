/*
 * Converts between time-of-day text and TimeOnly for the time box, using DateParsing in both
 * directions. Date input is ignored, and the date asked of a time display is always today.
 */
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

public class DateTimeBoxTimeConverter : BaseDateTimeBoxConverter<TimeOnly?>
{
    public override string DisplayFromTime(string currentDisplay, TimeSpan? time)
    {
        // Only the hours, minutes and seconds are kept, so days and fractions of a second in the
        // TimeSpan are dropped.
        TimeOnly? timeOnly = time is null
            ? null
            : new TimeOnly(
                time.Value.Hours,
                time.Value.Minutes,
                time.Value.Seconds);

        return ValueToDisplay(timeOnly);
    }

    public override string DisplayFromDate(
        string currentDisplay,
        DateOnly? date)
    {
        return currentDisplay;
    }

    public override DateOnly? DateFromDisplay(string currentDisplay)
    {
        // A time display has no date, so today's date is supplied.
        return DateTime.Today.ToDateOnly();
    }

    public override TimeSpan? TimeFromDisplay(string currentDisplay)
    {
        var time = DisplayToValue(currentDisplay);
        return time?.ToTimeSpan();
    }

    public override TimeOnly? DisplayToValue(string currentDisplay)
    {
        // The return value of the parse is not checked; whatever the out value holds is returned.
        DateParsing.TryParseTimeLocal(currentDisplay, out TimeOnly? time);
        return time;
    }

    public override string ValueToDisplay(TimeOnly? value)
    {
        return DateParsing.ToTimeDisplayValue(value);
    }
}
