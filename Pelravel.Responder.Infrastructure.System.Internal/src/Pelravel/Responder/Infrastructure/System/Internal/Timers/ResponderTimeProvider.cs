/*
 * Supplies the application's clock and timers. System timers and dispatcher-bound timers are both
 * created idle and handed to WrapAndChange with the requested schedule. Waits and elapsed-time
 * queries forward to the framework.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Infrastructure.System.Internal.Timers;

/// <summary>
///   <see cref="TimeProvider" /> subclass that rounds the current time to milliseconds
///   and wraps the timers it creates.
/// </summary>
public class ResponderTimeProvider : TimeProvider, ITimeProvider
{
  private readonly ILoggerFactory _logFactory;

  public ResponderTimeProvider(ILoggerFactory logFactory)
  {
    _logFactory = logFactory;
  }

  public override ITimer CreateTimer(TimerCallback callback, object? state,
                                     TimeSpan     dueTime, TimeSpan period)
  {
    // Created with infinite due time and period, so it cannot fire before WrapAndChange receives
    // the requested times.
    return base.CreateTimer(callback, state, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan)
               .WrapAndChange(this, dueTime, period);
  }

  public ITimer CreateForegroundTimer(TimerCallback callback,
                                      object?       state,
                                      TimeSpan      dueTime,
                                      TimeSpan      period,
                                      TimerPriority timerPriority = TimerPriority.Low)
  {
    if (callback is null)
      throw new ArgumentNullException(nameof(callback));

    // Each foreground timer gets its own logger, and the callback is checked here because
    // ForegroundTimer does not check it.
    return new ForegroundTimer(_logFactory.CreateLogger<ForegroundTimer>(), callback, state, timerPriority)
           .WrapAndChange(this, dueTime, period);
  }

  /// <inheritdoc />
  public new DateTimeOffset GetLocalNow()
  {
    // Declared with new, so only calls through this class reach it. Calls through a TimeProvider
    // reference use the base method.
    return base.GetLocalNow().RoundToMilliseconds();
  }

  /// <inheritdoc />
  public override DateTimeOffset GetUtcNow()
  {
    return base.GetUtcNow().RoundToMilliseconds();
  }

  /// <inheritdoc />
  public Task Delay(TimeSpan duration, CancellationToken cancellationToken)
  {
    // No provider is passed, so the delay runs on the system clock rather than through
    // CreateTimer.
    return Task.Delay(duration, cancellationToken);
  }

  /// <inheritdoc />
  public Task<T> WaitAsync<T>(Task<T> task, TimeSpan timeout)
  {
    // Passing this makes the timeout timer come from the CreateTimer override above.
    return task.WaitAsync(timeout, this);
  }

  /// <inheritdoc />
  TimeSpan ITimeProvider.GetElapsedTime(long startingTimestamp)
  {
    return base.GetElapsedTime(startingTimestamp);
  }

  /// <inheritdoc />
  TimeSpan ITimeProvider.GetElapsedTime(long startingTimestamp, long endingTimestamp)
  {
    return base.GetElapsedTime(startingTimestamp, endingTimestamp);
  }
}
