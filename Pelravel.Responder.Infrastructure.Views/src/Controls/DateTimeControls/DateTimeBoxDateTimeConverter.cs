/*
 * Converts between full timestamp text and DateTimeOffset for the date-time box. A date or time
 * change is merged into whatever timestamp the current text parses to, and the result is formatted
 * back to text. When the text does not parse, the date alone becomes a midnight value and the time
 * alone is applied to today.
 */
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.Infrastructure.Views.Controls.DateTimeControls;

public class DateTimeBoxDateTimeConverter : BaseDateTimeBoxConverter<DateTimeOffset?>
{
    public override string DisplayFromTime(string currentDisplay, TimeSpan? time)
    {
        return DateParsing.ToTimestampValue(UpdateTimeOnly(currentDisplay, time));
    }

    public override string DisplayFromDate(string currentDisplay, DateOnly? date)
    {
        return DateParsing.ToTimestampValue(UpdateDateOnly(currentDisplay, date));
    }

    public override DateOnly? DateFromDisplay(string currentDisplay)
    {
        var dateTime = DisplayToValue(currentDisplay);
        return dateTime?.ToLocalDateOnly();
    }

    public override TimeSpan? TimeFromDisplay(string currentDisplay)
    {
        var dateTime = DisplayToValue(currentDisplay);
        // Time of day in the timestamp's own offset, or null when the text does not parse.
        return dateTime?.TimeOfDay;
    }

    public override DateTimeOffset? DisplayToValue(string currentDisplay)
    {
        DateParsing.TryParseTimestampLocal(currentDisplay, out DateTimeOffset? timestamp);
        return timestamp;
    }

    public override string ValueToDisplay(DateTimeOffset? value)
    {
        return DateParsing.ToTimestampValue(value);
    }

    /// <summary>
    /// Example: text for 3 March 14:30 with date 5 March gives 5 March 14:30; a null date gives 3
    /// March at midnight; unparsable text with date 5 March gives 5 March at midnight. The DateTime
    /// results become DateTimeOffset by implicit conversion.
    /// </summary>
    private DateTimeOffset? UpdateDateOnly(string currentDisplay, DateOnly? date)
    {
        var timestamp = DisplayToValue(currentDisplay);

        if (timestamp is not null)
        {
            var newDateTime = date is null
                ? timestamp.Value.Date
                : date.Value.ToDateTime(TimeOnly.MinValue).Add(timestamp.Value.TimeOfDay);
            timestamp = newDateTime;
        }
        else if (date is not null)
        {
            timestamp = date.Value.ToDateTime(TimeOnly.MinValue);
        }

        return timestamp;
    }

    /// <summary>
    /// Example: text for 3 March 14:30 with time 09:15 gives 3 March 09:15; a null time gives 3
    /// March at midnight; unparsable text with 09:15 gives today at 09:15.
    /// </summary>
    private DateTimeOffset? UpdateTimeOnly(string currentDisplay, TimeSpan? time)
    {
        var timestamp = DisplayToValue(currentDisplay);

        if (timestamp is not null)
        {
            timestamp = time is null ? timestamp.Value.Date : timestamp.Value.Date.Add(time.Value);
        }
        else if (time is not null)
        {
            timestamp = DateTime.Today.Add(time.Value);
        }

        return timestamp;
    }
}
