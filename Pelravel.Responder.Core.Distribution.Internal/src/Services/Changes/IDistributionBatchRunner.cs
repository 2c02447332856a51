/*
 * Processes a collection of inactive distribution items as one asynchronous batch that can be
 * cancelled.
 */
using Pelravel.Responder.Core.Distribution.Internal.Models.Item;

namespace Pelravel.Responder.Core.Distribution.Internal.Services.Changes;

public interface IDistributionBatchRunner
{
    Task ProcessInactiveItemsAsync(IReadOnlyCollection<IDistributionItem> inactiveItems, CancellationToken cancellationToken);
}
