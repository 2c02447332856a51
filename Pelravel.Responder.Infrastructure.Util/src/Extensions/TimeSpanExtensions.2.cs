/*
 * Small time-span checks: whether a span is strictly positive, and how much of a time budget is
 * left after a start time, measured against the local clock.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class TimeSpanExtensions
{
    /// <summary>
    /// Checks if the given <see cref="TimeSpan"/> is greater than zero.
    /// </summary>
    /// <param name="timeSpan">The <see cref="TimeSpan"/> to check.</param>
    /// <returns>True if the <see cref="TimeSpan"/> is positive; otherwise, false.</returns>
    public static bool IsPositive(this TimeSpan timeSpan)
    {
        // Zero counts as not positive.
        return timeSpan > TimeSpan.Zero;
    }

    /// <summary>
    /// Calculates the amount of time left between the given time span and a start time.
    /// </summary>
    /// <param name="timeSpan">The total time span.</param>
    /// <param name="startTime">The start time.</param>
    /// <returns>Assumes the startTime is in local. If the result is positive, returns the remaining time span; otherwise, returns zero.</returns>
    public static TimeSpan CalculateRemainingTimeSpan(this TimeSpan timeSpan, DateTime startTime)
    {
        // DateTime subtraction ignores Kind, so a UTC startTime is read as local time and shifts
        // the result by the UTC offset.
        var elapsedTime = DateTime.Now - startTime;
        TimeSpan timeLeft = timeSpan - elapsedTime;

        // A 30 s budget started 10 s ago gives 20 s; started 45 s ago it gives −15 s, clamped to
        // zero, so the result is never negative.
        if (timeLeft <= TimeSpan.Zero)
        {
            timeLeft = TimeSpan.Zero;
        }

        return timeLeft;
    }
}
