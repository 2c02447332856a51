/*
 * Wraps the two ITimeProvider timer factories in shorter overloads that always pass a null
 * callback state. One-shot overloads pass Timeout.InfiniteTimeSpan as the period, so the callback
 * runs once. Periodic overloads reuse dueTime as the period. Overloads without a dueTime make both
 * values infinite, so the timer is created idle.
 */
namespace Pelravel.Responder.Infrastructure.System.Timers
{
    using global::System;
    using global::System.Threading;

    /// <summary>
    /// Provides extension methods for the ITimeProvider interface to create timers with various configurations.
    /// </summary>
    public static class TimeProviderExtensions
    {
        public static ITimer CreateTimer(this ITimeProvider timeProvider, TimerCallback callback, TimeSpan dueTime)
        {
            return timeProvider.CreateTimer(callback, null, dueTime, Timeout.InfiniteTimeSpan);
        }

        public static ITimer CreateTimer(this ITimeProvider timeProvider, TimerCallback callback)
        {
            return timeProvider.CreateTimer(callback, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// With a dueTime of 5 seconds, the callback first runs after 5 seconds and then every 5
        /// seconds.
        /// </summary>
        public static ITimer CreatePeriodicTimer(this ITimeProvider timeProvider, TimerCallback callback, TimeSpan dueTime)
        {
            return timeProvider.CreateTimer(callback, null, dueTime, dueTime);
        }

        public static ITimer CreateForegroundTimer(
            this ITimeProvider timeProvider,
            TimerCallback callback,
            TimeSpan dueTime,
            TimerPriority timerPriority = TimerPriority.Low)
        {
            return timeProvider.CreateForegroundTimer(callback, null, dueTime, Timeout.InfiniteTimeSpan, timerPriority);
        }

        /// <summary>
        /// The returned timer does nothing until its due time is changed, for example by the
        /// Schedule extension.
        /// </summary>
        public static ITimer CreateForegroundTimer(
            this ITimeProvider timeProvider,
            TimerCallback callback,
            TimerPriority timerPriority = TimerPriority.Low)
        {
            return timeProvider.CreateForegroundTimer(callback, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan, timerPriority);
        }

        public static ITimer CreatePeriodicForegroundTimer(
            this ITimeProvider timeProvider,
            TimerCallback callback,
            TimeSpan dueTime,
            TimerPriority timerPriority = TimerPriority.Low)
        {
            // This follows the same dueTime-as-period rule as CreatePeriodicTimer, and also
            // forwards the priority to the provider.
            return timeProvider.CreateForegroundTimer(callback, null, dueTime, dueTime, timerPriority);
        }
    }
}
