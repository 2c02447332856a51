/*
 * Base for the decay patterns. Each subclass decides whether a date matches and how long until the
 * next refresh. By default, the text is the date rendered with DateFormat, optionally wrapped in
 * StringFormat.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public abstract class TimeDecayPattern : ITimeDecayPattern
{
    public string DateFormat { get; set; }

    public string StringFormat { get; set; }

    public abstract bool IsMatch(DateTimeOffset date);

    /// <summary>
    /// With no StringFormat, the bare DateToString result is returned. With one, it fills
    /// placeholder {0}.
    /// </summary>
    public virtual string DisplayText(DateTimeOffset date) =>
        String.IsNullOrWhiteSpace(StringFormat) ? DateToString(date) : string.Format(StringFormat, DateToString(date));

    public abstract TimeSpan NextCheck(DateTimeOffset date);

    /// <summary>
    /// A blank DateFormat yields an empty string rather than a default date rendering.
    /// </summary>
    protected virtual string DateToString(DateTimeOffset date) =>
        String.IsNullOrWhiteSpace(DateFormat) ? String.Empty : date.ToString(DateFormat);

    /// <summary>
    /// Positive for past dates. For example, a date 90 s ago gives 00:01:30.
    /// </summary>
    public static TimeSpan TimeDiff(DateTimeOffset date) =>
        DateTimeOffset.Now - date;
}
