/*
 * Picks the retry time for a failing task from a Polly decorrelated-jitter backoff sequence, with
 * each delay capped at an optional maximum and chosen by the task's failure count.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Polly.Contrib.WaitAndRetry;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler;

public class FailureBackoffTaskScheduler : IPendingTaskScheduler
{
    private TimeSpan _medianFirstRetryDelay;
    private int? _retryCount;
    private bool _fastFirst;
    private TimeSpan? _maxDelay;

    public FailureBackoffTaskScheduler(
        TimeSpan medianFirstRetryDelay,
        int? retryCount,
        bool fastFirst,
        TimeSpan? maxDelay
    )
    {
        _medianFirstRetryDelay = medianFirstRetryDelay;
        _retryCount = retryCount;
        _fastFirst = fastFirst;
        _maxDelay = maxDelay;
    }

    /// <summary>
    /// FailureCount 3 skips two delays and adds the third to now; a count of 0 or 1 uses the first,
    /// since a negative Skip skips nothing. When failures outnumber a finite retryCount, the
    /// sequence is empty and DateTime.MaxValue is returned.
    /// </summary>
    public DateTime Schedule(IPendingTaskState state)
    {
        return GetLimitedIntervals()
            .Skip(state.FailureCount - 1)
            .Select(i =>
                DateTime.Now + i
            )
            .FirstOrDefault(DateTime.MaxValue);
    }

    private IEnumerable<TimeSpan> GetLimitedIntervals()
    {
        return GetPollyIntervals()
            .Select(Limit);
    }

    /// <summary>
    /// With a 60s cap, a 90s delay becomes 60s.
    /// </summary>
    private TimeSpan Limit(TimeSpan timeSpan)
    {
        if (_maxDelay.HasValue && timeSpan > _maxDelay)
        {
            return _maxDelay.Value;
        }

        return timeSpan;
    }

    private IEnumerable<TimeSpan> GetPollyIntervals()
    {
        return Backoff.DecorrelatedJitterBackoffV2(
            medianFirstRetryDelay: _medianFirstRetryDelay,
            retryCount: _retryCount ?? int.MaxValue,
            fastFirst: _fastFirst
        );
    }
}
