/*
 * Translates between the text shown in a form date/time box and typed values, in four modes: date,
 * date with time, time, and year with month. The non-generic base declares what the box needs.
 * That is rebuilding the text after a date or time pick, reading a date or time back out of the
 * text, and normalising the text. ConverterForMode hands out one shared converter per mode. The
 * generic layer adds DisplayToValue and ValueToDisplay and builds RefreshDisplay from them, and
 * each mode implements both through DateParsing. A mode without a date or time part ignores that
 * part when writing the text and reports a default (midnight, today or null) when reading it.
 */
using System;
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Year-and-month mode works with a DateTimeOffset but has no time part: a picked time leaves
    /// the text unchanged, and TimeFromDisplay always reports TimeSpan.Zero.
    /// </summary>
    public class FormDateTimeBoxYearMonthConverter : FormDateTimeBoxConverter<DateTimeOffset?>
    {
        public override string DisplayFromTime(string currentDisplay, TimeSpan? time)
        {
            return currentDisplay;
        }

        public override string DisplayFromDate(string currentDisplay, DateOnly? date)
        {
            DateTimeOffset? value = date.ToLocalDateTime();
            // The picked date goes through the same formatter that RefreshDisplay uses, so picking
            // and typing end in the same text form.
            return ValueToDisplay(value);
        }

        public override DateOnly? DateFromDisplay(string currentDisplay)
        {
            DateTimeOffset? value = DisplayToValue(currentDisplay);
            return value?.ToLocalDateOnly();
        }

        public override TimeSpan? TimeFromDisplay(string currentDisplay)
        {
            return TimeSpan.Zero;
        }

        public override DateTimeOffset? DisplayToValue(string currentDisplay)
        {
            // Only the out value is used. The Boolean result of the parse is not checked, so the
            // caller gets whatever the parser left in parsedValue; the other DateParsing calls
            // here follow the same pattern.
            DateParsing.TryParseYearMonthLocal(currentDisplay, out DateTimeOffset? parsedValue);

            return parsedValue;
        }

        public override string ValueToDisplay(DateTimeOffset? value)
        {
            return DateParsing.ToYearMonthDisplayValue(value);
        }
    }
    /// <summary>
    /// Time mode: picked dates are ignored when writing the text, and DateFromDisplay reports the
    /// current local date because the text carries none.
    /// </summary>
    public class FormDateTimeBoxTimeConverter : FormDateTimeBoxConverter<TimeSpan?>
    {
        public override string DisplayFromTime(string currentDisplay, TimeSpan? time)
        {
            return ValueToDisplay(time);
        }

        public override string DisplayFromDate(string currentDisplay, DateOnly? date)
        {
            return currentDisplay;
        }

        public override DateOnly? DateFromDisplay(string currentDisplay)
        {
            return DateTime.Today.ToDateOnly();
        }

        public override TimeSpan? TimeFromDisplay(string currentDisplay)
        {
            return DisplayToValue(currentDisplay);
        }

        public override TimeSpan? DisplayToValue(string currentDisplay)
        {
            DateParsing.TryParseTimeLocal(currentDisplay, out TimeOnly? parsedDateTime);

            // The parser yields a TimeOnly, which is turned into a TimeSpan since midnight to
            // match this converter's TimeSpan? value type.
            return parsedDateTime?.ToTimeSpan();
        }

        public override string ValueToDisplay(TimeSpan? value)
        {
            return DateParsing.ToTimeDisplayValue(value);
        }
    }

    /// <summary>
    /// Date-and-time mode: a picked date or time is merged into whatever value the current text
    /// parses to, so the other half is kept, and the result is written back in timestamp form.
    /// </summary>
    public class FormDateTimeBoxDateTimeConverter : FormDateTimeBoxConverter<DateTimeOffset?>
    {
        public override string DisplayFromTime(string currentDisplay, TimeSpan? time)
        {
            DateTimeOffset? value = UpdateTimeOnly(currentDisplay, time);

            return DateParsing.ToTimestampValue(value);
        }

        public override string DisplayFromDate(string currentDisplay, DateOnly? date)
        {
            DateTimeOffset? value = UpdateDateOnly(currentDisplay, date);
            return DateParsing.ToTimestampValue(value);
        }

        public override DateOnly? DateFromDisplay(string currentDisplay)
        {
            DateTimeOffset? value = DisplayToValue(currentDisplay);
            return value?.ToLocalDateOnly();
        }

        public override TimeSpan? TimeFromDisplay(string currentDisplay)
        {
            DateTimeOffset? value = DisplayToValue(currentDisplay);
            return value?.TimeOfDay;
        }

        public override DateTimeOffset? DisplayToValue(string currentDisplay)
        {
            DateParsing.TryParseTimestampLocal(currentDisplay, out DateTimeOffset? datetimeTimestamp);

            return datetimeTimestamp;
        }

        public override string ValueToDisplay(DateTimeOffset? value)
        {
            return DateParsing.ToTimestampValue(value);
        }

        /// <summary>
        /// Keeps the time of day from the current text and replaces its date. Example: the text
        /// parses to day D at 14:30 and day E is picked, giving E at 14:30. A null date keeps D but
        /// drops the time to midnight. Unparseable text with a picked date gives that date at
        /// midnight, and with no date either the result is null.
        /// </summary>
        private DateTimeOffset? UpdateDateOnly(string currentDisplay, DateOnly? date)
        {
            DateTimeOffset? value = DisplayToValue(currentDisplay);
            if (value != null)
            {
                DateTime dateTime = date switch
                {
                    null => value.Value.Date,
                    DateOnly d => d.ToDateTime(TimeOnly.MinValue).Add(value.Value.TimeOfDay),
                };

                // The DateTime here has Kind Unspecified, so the implicit conversion to
                // DateTimeOffset applies the local time zone's offset.
                value = dateTime;
            }
            else if (date != null)
            {
                value = date.Value.ToDateTime(TimeOnly.MinValue);
            }

            return value;
        }

        /// <summary>
        /// Keeps the date from the current text and replaces its time of day. Example: the text
        /// parses to day D at 09:00 and 17:15 is picked, giving D at 17:15; a null time leaves D at
        /// midnight. Unparseable text with a picked time applies it to today's local date, and with
        /// no time either the result stays null.
        /// </summary>
        private DateTimeOffset? UpdateTimeOnly(string currentDisplay, TimeSpan? time)
        {
            DateTimeOffset? value = DisplayToValue(currentDisplay);
            if (value != null)
            {
                // Both branches build a DateTime that converts implicitly with the local offset,
                // so the offset of the parsed value is not carried over.
                value = time switch
                {
                    null => value.Value.Date,
                    TimeSpan t => value.Value.Date.Add(t)
                };
            }
            else if (time != null)
            {
                value = DateTime.Today.Add(time.Value);
            }
            return value;
        }
    }

    /// <summary>
    /// Date mode: picked times are ignored and TimeFromDisplay reports null; DateFromDisplay and
    /// DisplayToValue parse the text the same way.
    /// </summary>
    public class FormDateTimeBoxDateOnlyConverter : FormDateTimeBoxConverter<DateOnly?>
    {
        public override string DisplayFromTime(string currentDisplay, TimeSpan? time)
        {
            return currentDisplay;
        }

        public override string DisplayFromDate(string currentDisplay, DateOnly? date)
        {
            return DateParsing.ToDateDisplayValue(date);
        }

        public override DateOnly? DateFromDisplay(string display)
        {
            DateParsing.TryParseDateLocal(display, out DateOnly? parsedValue);

            return parsedValue;
        }

        public override TimeSpan? TimeFromDisplay(string display)
        {
            return null;
        }

        public override DateOnly? DisplayToValue(string display)
        {
            DateParsing.TryParseDateLocal(display, out DateOnly? parsedValue);

            return parsedValue;
        }

        public override string ValueToDisplay(DateOnly? value)
        {
            return DateParsing.ToDateDisplayValue(value);
        }
    }
    public abstract class FormDateTimeBoxConverter<T> : FormDateTimeBoxConverter
    {
        public abstract T DisplayToValue(string currentDisplay);
        public abstract string ValueToDisplay(T value);

        /// <summary>
        /// Text that parses to a value is rewritten in the mode's display form. Text that parses to
        /// null is returned exactly as typed, so unfinished input is left alone.
        /// </summary>
        public override string RefreshDisplay(string currentDisplay)
        {
            T value = DisplayToValue(currentDisplay);

            return value is null ? currentDisplay : ValueToDisplay(value);
        }
    }

    public abstract class FormDateTimeBoxConverter
    {
        public abstract string DisplayFromTime(string currentDisplay, TimeSpan? time);
        public abstract string DisplayFromDate(string currentDisplay, DateOnly? date);
        public abstract DateOnly? DateFromDisplay(string currentDisplay);
        public abstract TimeSpan? TimeFromDisplay(string currentDisplay);
        public abstract string RefreshDisplay(string currentDisplay);

        /// <summary>
        /// The converters have no fields, so one instance per mode is created once and shared by
        /// every caller.
        /// </summary>
        static readonly FormDateTimeBoxDateOnlyConverter s_dateOnlyConverter = new FormDateTimeBoxDateOnlyConverter();
        static readonly FormDateTimeBoxDateTimeConverter s_dateTimeConverter = new FormDateTimeBoxDateTimeConverter();
        static readonly FormDateTimeBoxTimeConverter s_timeConverter = new FormDateTimeBoxTimeConverter();
        static readonly FormDateTimeBoxYearMonthConverter s_yearMonthConverter = new FormDateTimeBoxYearMonthConverter();

        public static FormDateTimeBoxConverter ConverterForMode(DateTimeMode mode)
        {
            // Any DateTimeMode value without a case here throws ArgumentOutOfRangeException.
            return mode switch
            {
                DateTimeMode.Date => s_dateOnlyConverter,
                DateTimeMode.DateTime => s_dateTimeConverter,
                DateTimeMode.Time => s_timeConverter,
                DateTimeMode.YearMonth => s_yearMonthConverter,
                _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, null)
            };
        }
    }
}
