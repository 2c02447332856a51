/*
 * Parses and prints an XML Schema duration such as "P1Y2M3DT4H5M6.5S" or "-PT30M": an optional
 * minus sign, P, then years, months and days, then T and hours, minutes and seconds, where at
 * least one part is present and T is followed by at least one time part. The parts are kept as
 * given, without carrying, and the sign applies to all of them. A zero duration is never negative,
 * so "-PT0S" equals "PT0S".
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Pelravel.Responder.Infrastructure.Util.Duration;

internal readonly record struct XsdDuration
{
    private static readonly Regex s_pattern = new(
        @"^(-)?P(?:(\d+)Y)?(?:(\d+)M)?(?:(\d+)D)?(?:T(?=\d)(?:(\d+)H)?(?:(\d+)M)?(?:(\d+)(?:\.(\d+))?S)?)?$",
        RegexOptions.CultureInvariant);

    public enum DurationType
    {
        Duration,
        YearMonthDuration,
        DayTimeDuration,
    }

    public XsdDuration(string s)
    {
        var match = s_pattern.Match(s.Trim());
        // "P" and "PT" alone match the pattern but name no part, so they are rejected too.
        if (!match.Success || match.Groups.Values.Skip(2).All(x => !x.Success))
        {
            throw new FormatException(SR.Format(SR.XmlConvert_BadFormat, s, "Duration"));
        }

        Years = ParsePart(match.Groups[2], s);
        Months = ParsePart(match.Groups[3], s);
        Days = ParsePart(match.Groups[4], s);
        Hours = ParsePart(match.Groups[5], s);
        Minutes = ParsePart(match.Groups[6], s);
        Seconds = ParsePart(match.Groups[7], s);
        // Fractional seconds are kept to nine digits; further digits are dropped.
        var fraction = match.Groups[8].Success ? match.Groups[8].Value : string.Empty;
        Nanoseconds = fraction.Length == 0 ? 0 : int.Parse(fraction.PadRight(9, '0')[..9], CultureInfo.InvariantCulture);
        IsNegative = match.Groups[1].Success && !IsZero;
    }

    public bool IsNegative { get; }

    public int Years { get; }

    public int Months { get; }

    public int Days { get; }

    public int Hours { get; }

    public int Minutes { get; }

    public int Seconds { get; }

    public int Nanoseconds { get; }

    private bool IsZero => Years == 0 && Months == 0 && Days == 0 && Hours == 0 && Minutes == 0 && Seconds == 0 && Nanoseconds == 0;

    /// <summary>
    /// DayTimeDuration leaves years and months out, YearMonthDuration counts only them (a year as
    /// 365 days and a month as 30), and Duration counts every part the same way.
    /// </summary>
    public TimeSpan ToTimeSpan(DurationType durationType)
    {
        long ticks = 0;
        if (durationType != DurationType.DayTimeDuration)
        {
            ticks += (Years * 365L + Months * 30L) * TimeSpan.TicksPerDay;
        }

        if (durationType != DurationType.YearMonthDuration)
        {
            ticks += Days * TimeSpan.TicksPerDay + Hours * TimeSpan.TicksPerHour + Minutes * TimeSpan.TicksPerMinute
                     + Seconds * TimeSpan.TicksPerSecond + Nanoseconds / 100;
        }

        return TimeSpan.FromTicks(IsNegative ? -ticks : ticks);
    }

    public override string ToString()
    {
        var text = new StringBuilder(IsNegative ? "-P" : "P");
        AppendPart(text, Years, 'Y');
        AppendPart(text, Months, 'M');
        AppendPart(text, Days, 'D');

        if (Hours != 0 || Minutes != 0 || Seconds != 0 || Nanoseconds != 0)
        {
            text.Append('T');
            AppendPart(text, Hours, 'H');
            AppendPart(text, Minutes, 'M');
            if (Seconds != 0 || Nanoseconds != 0)
            {
                text.Append(Seconds.ToString(CultureInfo.InvariantCulture));
                if (Nanoseconds != 0)
                {
                    text.Append('.').Append(Nanoseconds.ToString("D9", CultureInfo.InvariantCulture).TrimEnd('0'));
                }

                text.Append('S');
            }
        }

        // A zero duration still needs one part to be valid.
        return text.Length == 1 ? "PT0S" : text.ToString();
    }

    private static int ParsePart(Group group, string s)
    {
        if (!group.Success)
        {
            return 0;
        }

        if (!int.TryParse(group.Value, NumberStyles.None, CultureInfo.InvariantCulture, out var value))
        {
            throw new OverflowException(SR.Format(SR.XmlConvert_Overflow, s, "Duration"));
        }

        return value;
    }

    private static void AppendPart(StringBuilder text, int value, char designator)
    {
        if (value != 0)
        {
            text.Append(value.ToString(CultureInfo.InvariantCulture)).Append(designator);
        }
    }
}
