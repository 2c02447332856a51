/*
 * Runs a callback on a WPF dispatcher thread, first after a due time and then every period. Change
 * resets the schedule, and StartTimer either fires at once or arms the DispatcherTimer with the
 * due time. Each tick calls the callback, then ScheduleTimer switches the interval to the period
 * once, using _isScheduled to track this. Disposing detaches the timer and drops it.
 */
using System.Windows;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Infrastructure.System.Internal.Timers;

// Need to derive from ITimer as legacy code requires it
public class ForegroundTimer : ITimer
{
  private readonly ILogger<ForegroundTimer> _logger;
  private readonly TimerCallback            _callback;
  private readonly object?                  _state;

  private DispatcherTimer? _timer;
  private TimeSpan         _period;
  /// <summary>
  /// True once the interval has been switched from the due time to the period. Later ticks then
  /// leave the repeating DispatcherTimer running unchanged.
  /// </summary>
  private bool             _isScheduled;

  public ForegroundTimer(ILogger<ForegroundTimer> logger,
                         TimerCallback            callback,
                         object?                  state,
                         TimerPriority            timerPriority = TimerPriority.Low)
  {
    _timer  = CreateTimer(ConvertPriority(timerPriority));
    _logger = logger;

    _callback = callback;
    _state    = state;

    _timer.Tick += OnTimerElapsed;
  }

  public bool Change(TimeSpan dueTime, TimeSpan period)
  {
    _timer?.Stop();
    _isScheduled = false;

    _period = period;

    return StartTimer(dueTime);
  }

  private bool StartTimer(TimeSpan dueTime)
  {
    try
    {
      // A zero due time on the dispatcher thread runs the callback synchronously and then arms the
      // period. If that callback throws, Change logs the error and returns false.
      if (dueTime == TimeSpan.Zero && _timer?.Dispatcher.CheckAccess() != false)
      {
        _callback?.Invoke(_state);
        ScheduleTimerUnsafe(_period);
      }
      else if (dueTime == Timeout.InfiniteTimeSpan)
      {
        ScheduleTimerUnsafe(Timeout.InfiniteTimeSpan);
      }
      else
      {
        // Example: Change(2s, 5s) ticks at 2s. OnTimerElapsed then sets the interval to 5s, so
        // later ticks come at 7s, 12s and so on.
        _timer!.Interval = dueTime;
        _timer!.Start();
      }

      return true;
    }
    catch (Exception e)
    {
      _logger.LogError(e, "Error starting foreground timer.");
      return false;
    }
  }

  private void ScheduleTimer(TimeSpan dueTime)
  {
    try
    {
      ScheduleTimerUnsafe(dueTime);
    }
    catch (Exception e)
    {
      _logger.LogError(e, "Error scheduling foreground timer.");
    }
  }

  private void ScheduleTimerUnsafe(TimeSpan dueTime)
  {
    if (_timer is null || _isScheduled)
      return;

    _timer.Stop();
    _isScheduled = true;

    // A zero or infinite period leaves the timer stopped with the flag set, so the callback fires
    // only once.
    if (dueTime == TimeSpan.Zero || dueTime == Timeout.InfiniteTimeSpan)
      return;

    _timer.Interval = dueTime;
    _timer.Start();
  }

  private void OnTimerElapsed(object? sender, EventArgs e)
  {
    _callback?.Invoke(_state);
    ScheduleTimer(_period);
  }

  private static DispatcherPriority ConvertPriority(TimerPriority priority)
  {
    return priority switch
    {
      TimerPriority.Low                 => DispatcherPriority.Background,
      TimerPriority.High                => DispatcherPriority.Normal,
      _                                 => throw new ArgumentOutOfRangeException(nameof(priority), priority, null),
    };
  }

  private static DispatcherTimer CreateTimer(DispatcherPriority priority)
  {
    // With no running application, the timer binds to the constructing thread's dispatcher, and
    // ticks arrive only while that thread pumps messages.
    Dispatcher? dispatcher = Application.Current?.Dispatcher;
    if (dispatcher is null)
      return new DispatcherTimer(priority);

    return new DispatcherTimer(priority, dispatcher);
  }

  private void DisposeTimer()
  {
    try
    {
      if (_timer is not null)
      {
        _timer.Tick -= OnTimerElapsed;
        _timer.Stop();
        _timer      =  null;
      }
    }
    catch (Exception e)
    {
      _logger.LogError(e, "Error disposing foreground timer.");
      // NOTE: We swallow this exception to prevent pure dispose method from failing
    }
  }

  public ValueTask DisposeAsync()
  {
    Dispose();
    return ValueTask.CompletedTask;
  }

  public void Dispose()
  {
    DisposeTimer();
  }
}
