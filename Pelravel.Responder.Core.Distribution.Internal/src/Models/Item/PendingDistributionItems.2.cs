/*
 * Keeps pending distribution items in memory, in two concurrent dictionaries keyed by Url: one for
 * tenant changes and one for every other category. GetOrCreateItem hands out one item per key, and
 * each new item gets a callback that takes it back out of its own dictionary.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Distribution.Internal.Models.Item;

public class PendingDistributionItems(
    ILogger<PendingDistributionItems> _logger,
    IDistributionItemFactory _itemFactory
) : IPendingDistributionItems
{
    private readonly ConcurrentDictionary<string, IDistributionItem> _pendingUserItems = new();
    private readonly ConcurrentDictionary<string, IDistributionItem> _pendingTenantItems = new();

    public IDistributionItem GetOrCreateItem(ChangeDetails details)
        => GetDictionary(details)
            .GetOrAdd(GetKey(details), CreateNewItem, details);

    private IDistributionItem CreateNewItem(string key, ChangeDetails change) 
    {
        IDistributionItem item = null!;
        // The lambda captures the variable, so when the item calls it later it sees the item
        // assigned here. RemoveItem passes key and item as a pair, so ConcurrentDictionary removes
        // the entry only while the key still maps to an equal item.
        return item = _itemFactory.CreateDistributionItem(change, () => RemoveItem(change, item));
    }

    // return value is ignored by caller
    private bool RemoveItem(ChangeDetails change, IDistributionItem item) 
        => GetDictionary(change).TryRemove(new KeyValuePair<string, IDistributionItem>(GetKey(change), item));

    public IReadOnlyCollection<IDistributionItem> GetInactiveItems() 
        => GetAllItems().Where(IsInactive).ToList();

    public IEnumerable<IDistributionItem> GetAllItems() 
        => _pendingTenantItems.Values.Union(_pendingUserItems.Values);

    public void ClearUser()
        => _pendingUserItems.Clear();

    public void ClearTenant()
        => _pendingTenantItems.Clear();

    private bool IsInactive(IDistributionItem item)
        => item.Status == ProcessingStatus.Inactive;

    private ConcurrentDictionary<string, IDistributionItem> GetDictionary(ChangeDetails details)
        => IsTenant(details) ? _pendingTenantItems : _pendingUserItems;

    private bool IsTenant(ChangeDetails details)
        => details.Category == AudienceCategory.Tenant;

    private string GetKey(ChangeDetails details)
        => details.Url;
}
