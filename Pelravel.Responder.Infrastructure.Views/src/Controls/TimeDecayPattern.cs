/*
 * Base for patterns that turn a date into display text: subclasses decide whether a date matches
 * and when to check it again, while DisplayText formats the local time with DateFormat and then
 * places it inside StringFormat when one is set.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
///     Represents a pattern of time that can change over time.
/// </summary>
public abstract class TimeDecayPattern : ITimeDecayPattern
{
    public string DateFormat { get; set; }
    public string StringFormat { get; set; }

    public virtual string DisplayText(DateTimeOffset date)
    {
        if (string.IsNullOrWhiteSpace(StringFormat))
        {
            return DateToString(date);
        }

        return string.Format(StringFormat, DateToString(date));
    }

    /// <summary>
    /// A blank DateFormat gives an empty string, so a pattern with only StringFormat shows fixed
    /// text.
    /// </summary>
    protected virtual string DateToString(DateTimeOffset date)
    {
        if (string.IsNullOrWhiteSpace(DateFormat))
        {
            return string.Empty;
        }

        return date.ToLocalTime()
                   .ToString(DateFormat);
    }

    public abstract bool IsMatch(DateTimeOffset date);

    public abstract TimeSpan NextCheck(DateTimeOffset date);

    /// <summary>
    /// Positive for past dates, negative for future ones.
    /// </summary>
    public static TimeSpan TimeDiff(DateTimeOffset date)
    {
        return DateTimeOffset.Now - date;
    }
}
