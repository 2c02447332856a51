/*
 * Each helper sets a timer's schedule through ITimer.Change. Schedule fires once after the given
 * span, SchedulePeriodically repeats at that span, and Stop sets both values to infinite, halting
 * the timer without disposing it.
 */
namespace Pelravel.Responder.Infrastructure.System.Timers
{
    using global::System;
    using global::System.Threading;

    /// <summary>
    /// Provides extension methods for the ITimer interface.
    /// </summary>
    public static class TimerExtensions
    {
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
}
