/*
 * Supplies the application's clock, waits and dispatcher-bound timers on top of the framework
 * TimeProvider. Current times pass through DateParsing.RoundToMilliseconds. Foreground timers are
 * built idle with their own logger and then get their schedule from Change. Delays, timeouts and
 * elapsed-time queries forward to the framework.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using System.Threading;

namespace Pelravel.Responder.Infrastructure.System.Internal.Timers
{
    public class ResponderTimeProvider : TimeProvider, ITimeProvider
    {
        private readonly ILoggerFactory _logFactory;

        public ResponderTimeProvider(ILoggerFactory logFactory)
        {
            _logFactory = logFactory;
        }

        public global::System.Threading.ITimer CreateForegroundTimer(global::System.Threading.TimerCallback callback, object? state, TimeSpan dueTime, TimeSpan period, TimerPriority timerPriority = TimerPriority.Background)
        {
            if (callback is null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            var timer = new ForegroundTimer(_logFactory.CreateLogger<ForegroundTimer>(), callback, state, timerPriority);
            // With a zero due time on the dispatcher thread, the callback runs here, before the
            // timer is returned.
            timer.Change(dueTime, period);
            return timer;
        }

        /// <summary>
        /// Declared with new, so callers holding a TimeProvider reference get the base method
        /// instead of this one.
        /// </summary>
        public new DateTimeOffset GetLocalNow()
        {
            return DateParsing.RoundToMilliseconds(
                base.GetLocalNow()
            );
        }

        public override DateTimeOffset GetUtcNow()
        {
            return DateParsing.RoundToMilliseconds(
                base.GetUtcNow()
            );
        }

        public Task Delay(TimeSpan duration, CancellationToken cancellationToken)
        {
            // No provider is passed, so this delay uses the system clock, not this provider.
            return Task.Delay(duration, cancellationToken);
        }

        public Task<T> WaitAsync<T>(Task<T> task, TimeSpan timeout)
        {
            // Passing this makes the timeout timer come from this provider.
            return task.WaitAsync(timeout, this);
        }

        TimeSpan ITimeProvider.GetElapsedTime(long startingTimestamp)
        {
            return GetElapsedTime(startingTimestamp);
        }

        TimeSpan ITimeProvider.GetElapsedTime(long startingTimestamp, long endingTimestamp)
        {
            return GetElapsedTime(startingTimestamp, endingTimestamp);
        }
    }
}
