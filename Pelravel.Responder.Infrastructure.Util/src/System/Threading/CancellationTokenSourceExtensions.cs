/*
 * Cancels at a local wall-clock time by turning it into a delay from DateTime.Now, and cancels at
 * once otherwise.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace System.Threading;

public static class CancellationTokenSourceExtensions
{
    public static void CancelAt(this CancellationTokenSource tokenSource, DateTime timeoutTime)
    {
        var delay = timeoutTime - DateTime.Now;
        if (delay.IsPositive())
        {
            tokenSource.CancelAfter(delay);
            return;
        }

        tokenSource.Cancel();
    }
}
