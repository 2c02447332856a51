/*
 * Wraps a timer so that due times and periods beyond Int32.MaxValue milliseconds still work. Short
 * requests go straight to the child timer. Long ones are counted down by a second, internal timer
 * in steps of at most 20 days. Each internal tick subtracts the step just waited and calls
 * ChangeInternal again until the rest fits, and then the child is armed for it. The countdown
 * lives in _requestedPeriod, _remainingUntilDueTime and _internalTimerDueTime, and any short
 * Change clears it.
 */
using System.Threading;

namespace Pelravel.Responder.Infrastructure.System.Timers;

public class LongTimerWrapper : ITimer
{
    private readonly ITimer _childTimer;
    private readonly ITimeProvider _timeProvider;
    /// <summary>
    /// Kept below the Int32.MaxValue millisecond limit of about 24.8 days, so every internal wait
    /// is one the timer can hold.
    /// </summary>
    private readonly TimeSpan _maxInternalTimerDueTime = TimeSpan.FromDays(20);
    private ITimer? _internalTimer;
    private TimeSpan _internalTimerDueTime = Timeout.InfiniteTimeSpan;
    private TimeSpan _remainingUntilDueTime = Timeout.InfiniteTimeSpan;
    private TimeSpan _requestedPeriod = Timeout.InfiniteTimeSpan ;
    private readonly object _lock = new();

    public LongTimerWrapper(ITimer childTimer, ITimeProvider timeProvider)
    {
        _childTimer = childTimer;
        _timeProvider = timeProvider;
    }

    public bool Change(TimeSpan dueTime, TimeSpan period)
    {
        //Is the period already beyond the MaxValue? Then we need to create an internal timer, which was not needed before.
        //Is the dueTime beyond the MaxValue? Then the internal timer must be recreated.
        //Is the dueTime reset while we are sleeping towards the MaxValue of a timer?
        lock (_lock)
        {
            if (IsBeyondMax(dueTime) || IsBeyondMax(period))
            {
                _requestedPeriod = period;
                ChangeInternal(dueTime);
                return true;
            }
            // Clears any countdown in progress, so a pending internal tick cannot re-arm the child
            // over this new short setting.
            ResetInternalTimer();
            return _childTimer.Change(dueTime, period);
        }
    }
    
    private void ChangeInternal(TimeSpan dueTime)
    {
        // Example: dueTime of 50 days and no period: wait 20 days (30 left, still too long), wait
        // another 20 (10 left), then arm the child for 10 days.
        if (IsBeyondMax(dueTime))
        {
            ScheduleInternalTimer(dueTime);
            return;
        }

        if (IsNotInfinite(dueTime) && !IsBeyondMax(_requestedPeriod))
        {
            _childTimer.Change(dueTime, _requestedPeriod);
            return;
        }

        if (IsNotInfinite(dueTime))
        {
            _childTimer.Change(dueTime, Timeout.InfiniteTimeSpan); 
            // The period is too long for the child, so the child fires once at dueTime and the
            // internal countdown aims at the next firing, dueTime + period, repeating this for
            // each cycle.
            ScheduleInternalTimer(dueTime + _requestedPeriod);
            return;
        }

        if (IsBeyondMax(_requestedPeriod))
        {
            ResetInternalTimer();
            _childTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        }
    }

    private void ScheduleInternalTimer(TimeSpan remainingDueTime)
    {
        _internalTimer ??= _timeProvider.CreateTimer(OnInternalTimerTick);
        _remainingUntilDueTime = remainingDueTime;
        _internalTimerDueTime = remainingDueTime > _maxInternalTimerDueTime ? _maxInternalTimerDueTime : remainingDueTime;
        _internalTimer.Schedule(_internalTimerDueTime);
    }

    private void OnInternalTimerTick(object? state)
    {
        lock (_lock)
        {
            if (_remainingUntilDueTime != Timeout.InfiniteTimeSpan)
            {
                ChangeInternal(_remainingUntilDueTime - _internalTimerDueTime);
            }
        }
    }
    private static bool IsBeyondMax(TimeSpan span) => IsNotInfinite(span) && span.TotalMilliseconds > Int32.MaxValue;
    private static bool IsNotInfinite(TimeSpan span) => span != Timeout.InfiniteTimeSpan;

    private void ResetInternalTimer()
    {
        _internalTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        _internalTimerDueTime = Timeout.InfiniteTimeSpan;
        _remainingUntilDueTime = Timeout.InfiniteTimeSpan;
        _requestedPeriod = Timeout.InfiniteTimeSpan;
    }

    public void Dispose()
    {
        _internalTimer?.Dispose();
        _childTimer.Dispose();
    }

    public async ValueTask DisposeAsync()
    {
        if (_internalTimer is not null)
        {
            await _internalTimer.DisposeAsync();
        }
        await _childTimer.DisposeAsync();
    }
}
