/*
 * Runs an operation with a token that cancels once the timeout passes; the operation must check
 * that token in order to stop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Util.Concurrency
{
    public static class TaskUtils
    {
        public static async Task TimeoutTask(Func<CancellationToken, Task> operation, TimeSpan timeout)
        {
            using var cts = new CancellationTokenSource(timeout);
            await operation(cts.Token);
        }
    }
}
