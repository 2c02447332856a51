/*
 * Tracks pending items: gets or creates one per change, lists inactive ones, and clears user or
 * tenant entries.
 */
using Pelravel.Responder.Core.Distribution.Change;

namespace Pelravel.Responder.Core.Distribution.Internal.Models.Item;

public interface IPendingDistributionItems
{
    IDistributionItem GetOrCreateItem(ChangeDetails details);

    IReadOnlyCollection<IDistributionItem> GetInactiveItems();

    void ClearUser();
    void ClearTenant();
}
