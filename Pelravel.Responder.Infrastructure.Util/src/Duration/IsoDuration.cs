/*
 * Holds a duration in XML Schema text form, parsed by XsdDuration, and adds it to a DateTimeOffset
 * in calendar units. Years and months move the calendar date, and the day-time part is added as an
 * exact TimeSpan.
 */
namespace Pelravel.Responder.Infrastructure.Util.Duration;

/// <summary>
/// Provides functionality equivalent to a subset of
/// <a href="http://www.w3.org/TR/xmlschema-2/#duration">XML Schema 1.0 duration</a>.
/// </summary>
public sealed class IsoDuration : IEquatable<IsoDuration>
{
    public static readonly IsoDuration Zero = new("PT0S");

    private readonly XsdDuration _xsdDuration;

    public IsoDuration(string durationString)
    {
        _xsdDuration = new XsdDuration(durationString);
    }

    /// <summary>
    /// Static object.Equals handles nulls, so two null operands compare equal and a single null
    /// never equals an instance.
    /// </summary>
    public static bool operator ==(IsoDuration? left, IsoDuration? right) => Equals(left, right);
    public static bool operator !=(IsoDuration? left, IsoDuration? right) => !Equals(left, right);

    public static DateTimeOffset operator +(DateTimeOffset timestamp, IsoDuration duration) => duration.AddTo(timestamp);

    private DateTimeOffset AddTo(DateTimeOffset timestamp)
    {
        var durationSign = _xsdDuration.IsNegative ? -1 : 1;

        // Years are added first, then months, then the day-time span. AddMonths clamps to the last
        // valid day, so adding one month to the 31st, ahead of a 30-day month, lands on the 30th
        // before any days are added.
        timestamp = timestamp.AddYears(_xsdDuration.Years * durationSign);
        timestamp = timestamp.AddMonths(_xsdDuration.Months * durationSign);
        timestamp += _xsdDuration.ToTimeSpan(XsdDuration.DurationType.DayTimeDuration);

        return timestamp;
    }

    public bool Equals(IsoDuration? other)
    {
        return other is not null && _xsdDuration.Equals(other._xsdDuration);
    }

    public override bool Equals(object? obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((IsoDuration)obj);
    }

    public override int GetHashCode()
    {
        return _xsdDuration.GetHashCode();
    }

    public override string ToString()
    {
        return _xsdDuration.ToString();
    }
}
