/*
 * Runs a callback on a WPF dispatcher thread after a due time and then every period, exposed as an
 * ITimer. Change stops the DispatcherTimer, clears _isScheduled and hands the due time to
 * StartTimer, which either runs the callback at once or arms the timer with the due time. On the
 * first tick OnTimerElapsed calls the callback, and ScheduleTimerUnsafe swaps the interval for the
 * period and sets _isScheduled, so later ticks leave the repeating timer alone. Dispose unhooks
 * and drops the timer, after which scheduling does nothing.
 */
using Microsoft.Extensions.Logging;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Infrastructure.System.Internal.Timers
{
    public class ForegroundTimer : global::System.Threading.ITimer
    {
        private readonly ILogger<ForegroundTimer> _logger;
        private readonly TimerCallback _callback;
        private readonly object? _state;

        private DispatcherTimer? _timer;
        private TimeSpan _period;

        /// <summary>
        /// Cleared by Change and set on the first scheduling after it, so the swap to the period
        /// happens once per schedule.
        /// </summary>
        private bool _isScheduled = false;

        public ForegroundTimer(ILogger<ForegroundTimer> logger, TimerCallback callback, object? state, TimeSpan dueTime, TimeSpan period, TimerPriority timerPriority = TimerPriority.Background)
        {
            // An unknown priority makes ConvertPriority throw here, so the constructor fails
            // before any field is assigned.
            _timer = CreateTimer(ConvertPriority(timerPriority));

            _logger = logger;
            _callback = callback;
            _state = state;

            _timer.Tick += OnTimerElapsed;

            // With a zero due time on the dispatcher thread, the callback runs before the
            // constructor returns.
            Change(dueTime, period);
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
                // The null-conditional test passes when the caller is on the timer's dispatcher
                // thread. A zero due time from another thread falls to the else branch and ticks
                // through the dispatcher instead.
                if (dueTime == TimeSpan.Zero && _timer?.Dispatcher.CheckAccess() != false)
                {
                    _callback?.Invoke(_state);
                    ScheduleTimerUnsafe(_period);
                }
                else if (dueTime == Timeout.InfiniteTimeSpan)
                {
                    // Marks the schedule as set but leaves the timer stopped, so nothing fires
                    // until the next Change.
                    ScheduleTimerUnsafe(dueTime);
                }
                else
                {
                    // Example: Change(2s, 5s) ticks at 2s, and OnTimerElapsed then sets a 5s
                    // interval, so later ticks come at 7s, 12s and so on.
                    _timer!.Interval = dueTime;
                    _timer!.Start();
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error starting foreground timer.");

                // Any exception, including one from a synchronous callback, is logged and reported
                // as false.
                return false;
            }
        }

        private void ScheduleTimer(TimeSpan dueTime)
        {
            try
            {
                ScheduleTimerUnsafe(dueTime);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error scheduling foreground timer.");
            }
        }

        private void ScheduleTimerUnsafe(TimeSpan dueTime)
        {
            if (_timer is null || _isScheduled)
            {
                return;
            }

            _timer.Stop();
            _isScheduled = true;

            // A zero or infinite period leaves the timer stopped, so the callback fires only once.
            if (dueTime != TimeSpan.Zero && dueTime != Timeout.InfiniteTimeSpan)
            {
                _timer.Interval = dueTime;
                _timer.Start();
            }
        }

        private void OnTimerElapsed(object? sender, EventArgs e)
        {
            // Only scheduling errors are caught below, not exceptions from the callback.
            _callback?.Invoke(_state);
            ScheduleTimer(_period);
        }

        private static DispatcherPriority ConvertPriority(TimerPriority priority)
        {
            return priority switch
            {
                TimerPriority.Background => DispatcherPriority.Background,
                TimerPriority.Normal => DispatcherPriority.Normal,
                _ => throw new ArgumentOutOfRangeException(nameof(priority), priority, null)
            };
        }

        private static DispatcherTimer CreateTimer(DispatcherPriority priority)
        {
            // Without a running Application, DispatcherTimer binds to the calling thread's
            // dispatcher and ticks only while that thread pumps messages.
            var dispatcher = global::System.Windows.Application.Current?.Dispatcher;

            return dispatcher is null ?
                new DispatcherTimer(priority) :
                new DispatcherTimer(priority, dispatcher);
        }

        private void DisposeTimer()
        {
            try
            {
                // The null check makes a second Dispose a no-op.
                if (_timer != null)
                {
                    _timer.Tick -= OnTimerElapsed;
                    _timer.Stop();
                    _timer = null;
                }
            }
            catch (Exception exc)
            {
                _logger.LogError(exc, "Error disposing foreground timer.");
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
}
