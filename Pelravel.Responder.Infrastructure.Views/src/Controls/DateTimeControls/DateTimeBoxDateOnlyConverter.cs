/*
 * Converts between date text and DateOnly for the date-only box, with DateParsing doing the
 * parsing and formatting. Time input never changes the text, and the time asked of a date display
 * is always null.
 */
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

public class DateTimeBoxDateOnlyConverter : BaseDateTimeBoxConverter<DateOnly?>
{
    public override string DisplayFromTime(string currentDisplay, TimeSpan? time)
    {
        // The display has no time part, so it is kept as typed.
        return currentDisplay;
    }

    public override string DisplayFromDate(string currentDisplay, DateOnly? date)
    {
        // The current text is replaced entirely by the formatted date.
        return DateParsing.ToDateDisplayValue(date);
    }

    public override DateOnly? DateFromDisplay(string currentDisplay)
    {
        DateParsing.TryParseDateLocal(currentDisplay, out DateOnly? date);
        return date;
    }

    public override TimeSpan? TimeFromDisplay(string currentDisplay)
    {
        // A date display carries no time, so none is reported.
        return null;
    }

    public override DateOnly? DisplayToValue(string currentDisplay)
    {
        DateParsing.TryParseDateLocal(currentDisplay, out DateOnly? date);
        return date;
    }

    public override string ValueToDisplay(DateOnly? value)
    {
        return DateParsing.ToDateDisplayValue(value);
    }
}
