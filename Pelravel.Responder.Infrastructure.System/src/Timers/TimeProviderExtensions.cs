/*
 * Shorthand overloads over ITimeProvider's timer factories that fill in a null state and the
 * matching due time and period.
 */
using System.Threading;

namespace Pelravel.Responder.Infrastructure.System.Timers;

public static class TimeProviderExtensions
{
    public static ITimer CreateTimer(this ITimeProvider timeProvider, TimerCallback callback, TimeSpan dueTime)
    {
        // One-shot: the infinite period means the callback runs once after dueTime.
        return timeProvider.CreateTimer(callback, state: null, dueTime, Timeout.InfiniteTimeSpan);
    }

    public static ITimer CreateTimer(this ITimeProvider timeProvider, TimerCallback callback)
    {
        // Both values are infinite, so the timer starts idle and runs only after a later Change or
        // Schedule, which is how LongTimerWrapper uses its internal timer.
        return timeProvider.CreateTimer(callback, state: null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
    }

    public static ITimer CreatePeriodicTimer(this ITimeProvider timeProvider, TimerCallback callback, TimeSpan dueTime)
    {
        // The same value is both the first delay and the period: a dueTime of 5 s fires at 5, 10
        // and 15 s.
        return timeProvider.CreateTimer(callback, state: null, dueTime, dueTime);
    }

    /// <summary>
    /// The foreground variants mirror the ones above and forward the priority, which is Low unless
    /// given.
    /// </summary>
    public static ITimer CreateForegroundTimer(this ITimeProvider timeProvider, TimerCallback callback, TimeSpan dueTime, TimerPriority timerPriority = TimerPriority.Low)
    {
        return timeProvider.CreateForegroundTimer(callback, null, dueTime, Timeout.InfiniteTimeSpan, timerPriority);
    }

    public static ITimer CreateForegroundTimer(this ITimeProvider timeProvider, TimerCallback callback, TimerPriority timerPriority = TimerPriority.Low)
    {
        return timeProvider.CreateForegroundTimer(callback, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan, timerPriority);
    }

    public static ITimer CreatePeriodicForegroundTimer(this ITimeProvider timeProvider, TimerCallback callback, TimeSpan dueTime, TimerPriority timerPriority = TimerPriority.Low)
    {
        return timeProvider.CreateForegroundTimer(callback, null, dueTime, dueTime, timerPriority);
    }
}
