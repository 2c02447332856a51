/*
 * Waits for an awaitable item's value for at most a given timeout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Util.AwaitableItem
{
    public static class AwaitableItemExtensions
    {
        public static async Task<T> GetValueOrDefaultAsync<T>(this IAwaitableItem<T> item, TimeSpan timeout)
        {
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(timeout);
            try
            {
                return await item.GetValueAsync(tokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                // A timeout returns default(T), such as null or 0, and callers can't tell this
                // apart from a stored default value.
                return default(T);
            }
            finally
            {
                tokenSource.Dispose();
            }
        }
    }
}
