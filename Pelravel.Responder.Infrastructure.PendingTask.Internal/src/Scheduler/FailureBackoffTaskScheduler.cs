/*
 * Schedules retries after randomised, growing delays. Polly's decorrelated jitter backoff builds a
 * fresh sequence of delays around the median first delay on every call. Each delay is capped at
 * the maximum when one is set, and a null retry count becomes int.MaxValue, leaving the sequence
 * effectively unbounded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Polly.Contrib.WaitAndRetry;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler
{
    public class FailureBackoffTaskScheduler
        : IPendingTaskScheduler
    {
        private TimeSpan _medianFirstRetryDelay;
        private int? _retryCount;
        private bool _fastFirst;
        private TimeSpan? _maxDelay;

        public FailureBackoffTaskScheduler(TimeSpan medianFirstRetryDelay, int? retryCount, bool fastFirst, TimeSpan? maxDelay)
        {
            _medianFirstRetryDelay = medianFirstRetryDelay;
            _retryCount = retryCount;
            _fastFirst = fastFirst;
            _maxDelay = maxDelay;
        }
        
        public DateTime Schedule(IPendingTaskState state)
        {
            // FailureCount 1 picks the first delay and 3 picks the third; a count of 0 or less
            // skips nothing. When the count exceeds retryCount the sequence is empty and
            // DateTime.MaxValue is returned, for example retryCount 5 with FailureCount 6.
            return GetLimitedIntervals()
                .Skip(state.FailureCount-1)
                .Select(i => DateTime.Now + i)
                .FirstOrDefault(DateTime.MaxValue);
        }

        private IEnumerable<TimeSpan> GetLimitedIntervals()
        {
            return GetPollyIntervals().Select(Limit);
        }

        private TimeSpan Limit(TimeSpan timeSpan)
        {
            if (_maxDelay != null && timeSpan > _maxDelay)
            {
                return _maxDelay.Value;
            }

            return timeSpan;
        }

        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
        private IEnumerable<TimeSpan> GetPollyIntervals()
        {
            return Backoff.DecorrelatedJitterBackoffV2(_medianFirstRetryDelay, _retryCount ?? int.MaxValue, fastFirst : _fastFirst);
        }
    }
}
