/*
 * Wraps an XsdDuration parsed from an ISO 8601 duration string and adds it to a DateTimeOffset
 * through the + operator. Equality, hashing and text all come from the wrapped value, so two
 * instances are equal exactly when their XsdDuration values are.
 */
namespace Pelravel.Responder.Infrastructure.Util.Duration;

public sealed class IsoDuration : IEquatable<IsoDuration>
{
    /// <summary>
    /// One shared zero-length instance, parsed once.
    /// </summary>
    public static readonly IsoDuration Zero = new("PT0S");
    private readonly XsdDuration _xsdDuration;

    public IsoDuration(string durationString)
    {
        _xsdDuration = new XsdDuration(durationString);
    }

    public static bool operator ==(IsoDuration left, IsoDuration right) => Equals(left, right);

    public static bool operator !=(IsoDuration left, IsoDuration right) => !Equals(left, right);

    public bool Equals(IsoDuration other)
    {
        if (ReferenceEquals(null, other)) return false;
        return _xsdDuration.Equals(other._xsdDuration);
    }

    public static DateTimeOffset operator +(DateTimeOffset timestamp, IsoDuration duration)
        => duration.AddTo(timestamp);

    private DateTimeOffset AddTo(DateTimeOffset timestamp)
    {
        // The sign is applied to years and months here, and those go through calendar arithmetic
        // before the day and time part. Month lengths therefore count: the 31st plus one month
        // lands on the last day of a shorter month, and days and time are then added from
        // ToTimeSpan.
        var direction = _xsdDuration.IsNegative ? -1 : 1;
        timestamp = timestamp.AddYears(_xsdDuration.Years * direction);
        timestamp = timestamp.AddMonths(_xsdDuration.Months * direction);
        timestamp += _xsdDuration.ToTimeSpan(XsdDuration.DurationType.DayTimeDuration);
        return timestamp;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // The exact-type check keeps equality symmetric with objects of other types.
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
