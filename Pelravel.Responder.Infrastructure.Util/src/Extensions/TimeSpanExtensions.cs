/*
 * Checks whether a time span is positive, and counts down a time budget measured from a start
 * moment.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class TimeSpanExtensions
{
    public static bool IsPositive(this TimeSpan timeSpan)
    {
        // Zero counts as not positive.
        return timeSpan > TimeSpan.Zero;
    }

    /// <summary>
    /// Calculates the remaining time span relative to the specified start time.
    /// </summary>
    /// <remarks>If the calculated remaining time is zero or negative, this method returns <see
    /// cref="TimeSpan.Zero"/>.</remarks>
    /// <param name="timeSpan">The total duration used to calculate the remaining time.</param>
    /// <param name="startTime">The starting point in time from which to measure elapsed time.</param>
    /// <returns>A <see cref="TimeSpan"/> representing the time remaining after subtracting the elapsed time since <paramref
    /// name="startTime"/> from <paramref name="timeSpan"/>. Returns <see cref="TimeSpan.Zero"/> if the elapsed time
    /// meets or exceeds <paramref name="timeSpan"/>.</returns>
    public static TimeSpan CalculateRemainingTimeSpan(this TimeSpan timeSpan, DateTime startTime)
    {
        // DateTime.Now is local time, so startTime must also be local; a UTC start would shift the
        // elapsed time by the zone offset.
        var elapsed = DateTime.Now - startTime;
        var remaining = timeSpan - elapsed;
        // A 30-second budget started 10 seconds ago leaves 20 seconds; started 40 seconds ago it
        // gives -10, which is clamped to zero. A future startTime makes the result larger than the
        // budget.
        if (remaining <= TimeSpan.Zero)
        {
            remaining = TimeSpan.Zero;
        }
        return remaining;
    }
}
