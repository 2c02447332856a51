/*
 * Abstraction over clocks, timestamps, delays, timeouts and timer creation, which the timer
 * helpers and LongTimerWrapper depend on. Timers come from two factories: CreateTimer, and
 * CreateForegroundTimer, which also takes a TimerPriority.
 */
using System.Threading;

namespace Pelravel.Responder.Infrastructure.System.Timers;

// https://learn.microsoft.com/en-us/dotnet/api/system.threading.timer.-ctor?view=net-5.0#System_Threading_Timer__ctor_System_Threading_TimerCallback_System_Object_System_UInt32_System_UInt32_
// cf. also https://medium.com/swlh/the-16-day-curious-case-of-the-maxed-out-net-timer-4a90e7f48216
public interface ITimeProvider
{
    public TimeZoneInfo LocalTimeZone { get; }

    public long TimestampFrequency { get; }

    DateTimeOffset GetLocalNow();

    DateTimeOffset GetUtcNow();

    long GetTimestamp();

    TimeSpan GetElapsedTime(long startingTimestamp);

    TimeSpan GetElapsedTime(long startingTimestamp, long endingTimestamp);

    ITimer CreateTimer(TimerCallback callback, object? state, TimeSpan dueTime, TimeSpan period);

    ITimer CreateForegroundTimer(TimerCallback callback, object? state, TimeSpan dueTime, TimeSpan period, TimerPriority timerPriority = TimerPriority.Low);

    public Task Delay(TimeSpan duration, CancellationToken cancellationToken);

    Task<T> WaitAsync<T>(Task<T> task, TimeSpan timeout);
}

/// <summary>
/// Defaults to Low in CreateForegroundTimer and in every extension that forwards it.
/// </summary>
public enum TimerPriority
{
    Low,
    High
}
