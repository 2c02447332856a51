/*
 * Creates a distribution item from change details, together with a callback tied to deleting it
 * from a collection.
 */
using Change = Pelravel.Responder.Core.Distribution.Change;

namespace Pelravel.Responder.Core.Distribution.Internal.Models.Item;

public interface IDistributionItemFactory
{
    IDistributionItem CreateDistributionItem(Distribution.Change.ChangeDetails details, Action deleteFromCollectionAction);
}
