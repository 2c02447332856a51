/*
 * Named shortcuts over ITimer.Change: periodic, one-shot, and stop, which sets both due time and
 * period to infinite.
 */
using System.Threading;

namespace Pelravel.Responder.Infrastructure.System.Timers;

public static class TimerExtensions
{
    /// <summary>
    /// Fires first after one period, then every period.
    /// </summary>
    public static void SchedulePeriodically(this ITimer timer, TimeSpan period)
    {
        timer.Change(period, period);
    }

    public static void Schedule(this ITimer timer, TimeSpan period)
    {
        timer.Change(period, Timeout.InfiniteTimeSpan);
    }
    
    public static void Stop(this ITimer timer)
    {
        timer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
    }
}
