/*
 * Waits for an item's value up to a timeout and returns default on timeout or when the item is
 * cancelled, because both surface as OperationCanceledException; a failed item still throws its
 * stored exception.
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
            var cts = new CancellationTokenSource();
            cts.CancelAfter(timeout);

            try
            {
                return await item.GetValueAsync(cts.Token);
            }
            catch (OperationCanceledException)
            {
                return default;
            }
            finally
            {
                cts.CancelAfter(int.MaxValue);
                cts.Dispose();
            }
        }
    }
}
