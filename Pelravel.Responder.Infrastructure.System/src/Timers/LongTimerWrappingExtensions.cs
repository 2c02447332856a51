/*
 * Builds a LongTimerWrapper around an existing timer and applies the first due time and period
 * through it.
 */
using System.Threading;

namespace Pelravel.Responder.Infrastructure.System.Timers;

public static class LongTimerWrappingExtensions
{
    public static ITimer WrapAndChange(this ITimer timer, ITimeProvider timeProvider, TimeSpan dueTime, TimeSpan period)
    {
        //timeProvider is not the one passed to the timer, just the one used in case of max timer exceed.
        var wrapper = new LongTimerWrapper(timer, timeProvider);
        // Callers keep using the returned wrapper, because changing the inner timer directly skips
        // the countdown for long times.
        wrapper.Change(dueTime, period);
        return wrapper;
    }

    // There is really no need for wrapping the CreatePeriodicTimer. If the underlying system does not support longer
    // times than 2^32, it will not get started, because it cannot hold the number.
    // If the system supports numbers greater than that, it really does not make sense to have a periodic timer that
    // gets run at intervals greater than that.
}
