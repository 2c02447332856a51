namespace Pelravel.Responder.Infrastructure.System.Timers
{
    using global::System;
    using global::System.Threading;
    using global::System.Threading.Tasks;

    /// <summary>
    /// A replacement, mockable version of the BCL TimeProvider.
    /// </summary>
    /// <remarks>
    /// It exposes everything the BCL provides via TimeProvider along with the addition of the capability to create
    /// custom high priority system timers.
    /// </remarks>
    public interface ITimeProvider
    {
        /// <summary>
        /// Gets a TimeZoneInfo object that represents the local time zone.
        /// </summary>
        TimeZoneInfo LocalTimeZone { get; }

        /// <summary>
        /// Gets the frequency of the timestamp.
        /// </summary>
        long TimestampFrequency { get; }

        /// <summary>
        /// Returns a <see cref="DateTimeOffset"/> object that is set to the current date and time on this provider, expressed
        /// as the local time.
        /// </summary>
        DateTimeOffset GetLocalNow();

        /// <summary>
        /// Returns a <see cref="DateTimeOffset"/> object that is set to the current date and time on this provider, expressed
        /// as Coordinated Universal Time (UTC).
        /// </summary>
        DateTimeOffset GetUtcNow();

        /// <summary>
        /// Returns the current high-frequency timestamp value.
        /// </summary>
        long GetTimestamp();

        /// <summary>
        /// Gets the <see cref="TimeSpan"/> that has elapsed between the specified starting timestamp and the current timestamp.
        /// </summary>
        /// <param name="startingTimestamp">The starting timestamp.</param>
        TimeSpan GetElapsedTime(long startingTimestamp);

        /// <summary>
        /// Gets the <see cref="TimeSpan"/> that has elapsed between the two specified timestamps.
        /// </summary>
        /// <param name="startingTimestamp">The starting timestamp.</param>
        /// <param name="endingTimestamp">The ending timestamp.</param>
        /// <returns>TimeSpan</returns>
        TimeSpan GetElapsedTime(long startingTimestamp, long endingTimestamp);

        /// <summary>
        /// Creates the <see cref="ITimer"/> that uses the current instance's time API to measure time
        /// and Timeout.InfiniteTimeSpan ms infinitely wait time.
        /// </summary>
        /// <param name="callback">A delegate representing a method to be executed when the timer fires.
        /// The method specified for callback should be reentrant, as it may be invoked simultaneously on two threads if the timer fires again before
        /// or while a previous callback is still being processed.</param>
        /// <param name="state">An object to be passed to the callback. This may be null.</param>
        /// <param name="dueTime"> A <see cref="TimeSpan"/> representing the amount of time to delay before invoking
        /// the callback method specified when the Timer was constructed. Specify Timeout.InfiniteTimeSpan to
        /// prevent the timer from starting. Specify TimeSpan.Zero to start the timer immediately.</param>
        /// <param name="period">A <see cref="TimeSpan"/> representing the time interval between invocations of the
        /// callback method specified when the Timer was constructed. Specify Timeout.InfiniteTimeSpan to disable
        /// periodic signaling.</param>
        ITimer CreateTimer(TimerCallback callback, object state, TimeSpan dueTime, TimeSpan period);

        /// <summary>
        /// Creates the <see cref="ITimer"/> that uses the current instance's time API to
        /// measure time that uses the custom high priority system timer.
        /// </summary>
        /// <param name="callback">A delegate representing a method to be executed when the timer fires.
        /// The method specified for callback should be reentrant, as it may be invoked simultaneously on two threads if the timer fires again before
        /// or while a previous callback is still being processed.</param>
        /// <param name="state">An object to be passed to the callback. This may be null.</param>
        /// <param name="dueTime"> A <see cref="TimeSpan"/> representing the amount of time to delay before invoking
        /// the callback method specified when the Timer was constructed. Specify Timeout.InfiniteTimeSpan to
        /// prevent the timer from starting. Specify TimeSpan.Zero to start the timer immediately.</param>
        /// <param name="period">A <see cref="TimeSpan"/> representing the time interval between invocations of the
        /// callback method specified when the Timer was constructed. Specify Timeout.InfiniteTimeSpan to disable
        /// periodic signaling.</param>
        /// <param name="timerPriority">An optional parameter that specifies whether the foreground custom high priority system timer is
        /// created. Custom high priority system timers should be used sparingly on high priority background threads where the
        /// timer's expiry must be processed promptly even when the thread pool is busy.
        /// This parameter defaults to a low priority background timer if not specified.</param>
        ITimer CreateForegroundTimer(TimerCallback callback, object state, TimeSpan dueTime, TimeSpan period, TimerPriority timerPriority = TimerPriority.Low);

        /// <summary>
        /// Creates a <see cref="Task"/> that will complete after a time delay.
        /// </summary>
        /// <param name="duration">The time span to wait before completing the returned Task.</param>
        /// <param name="cancellationToken">The token to observe before delay expiration.</param>
        Task Delay(TimeSpan duration, CancellationToken cancellationToken);

        /// <summary>
        /// Waits for the task to complete, unless the wait is cancelled.
        /// </summary>
        /// <param name="task">The task to wait for. May not be null.</param>
        /// <param name="timeout">The timeout for the wait operation.</param>
        Task<T> WaitAsync<T>(Task<T> task, TimeSpan timeout);
    }
}
