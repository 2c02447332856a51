/*
 * Holds the in-memory pending distribution items in two concurrent dictionaries keyed by Url, one
 * for tenant changes and one for all others. GetOrCreateItem makes sure there is one item per key.
 * Each item gets a callback that removes it from its own dictionary. The status members rebuild
 * their answers from a fresh scan on every call.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Services;
using System.Collections.Concurrent;


namespace Pelravel.Responder.Core.Distribution.Internal.Models.Item
{
    public class PendingDistributionItems
        : IPendingDistributionItems 
        , IDistributionStatusService
    {
        private readonly ILogger<PendingDistributionItems> _logger;
        private readonly IDistributionItemFactory _itemFactory;

        private readonly ConcurrentDictionary<string, IDistributionItem> _pendingUserItems
            = new ConcurrentDictionary<string, IDistributionItem>();

        private readonly ConcurrentDictionary<string, IDistributionItem> _pendingTenantItems
            = new ConcurrentDictionary<string, IDistributionItem>();

        public PendingDistributionItems(ILogger<PendingDistributionItems> logger, IDistributionItemFactory itemFactory)
        {
            _logger = logger;
            _itemFactory = itemFactory;
        }

        /// <summary>
        /// Under contention, GetOrAdd can run CreateNewItem more than once, but only one item is
        /// stored and every caller gets that same item.
        /// </summary>
        public IDistributionItem GetOrCreateItem(ChangeDetails details)
            => GetDictionary(details)
                .GetOrAdd(GetKey(details), CreateNewItem, details);

        /// <summary>
        /// The removal callback captures these details. Their Url and Category lead back to the
        /// same dictionary and key the item was stored under.
        /// </summary>
        private IDistributionItem CreateNewItem(string key, ChangeDetails change)
        {
            IDistributionItem item = null!;
            item = _itemFactory
                .CreateDistributionItem(change, ()
                    => RemoveItem(change, item));
            return item;
        }

        private bool RemoveItem(ChangeDetails change, IDistributionItem item)
            => GetDictionary(change)
                .TryRemove(new KeyValuePair<string, IDistributionItem>(GetKey(change), item));

        /// <summary>
        /// A list is built so that callers can group and count it without reading the dictionaries
        /// a second time.
        /// </summary>
        public IReadOnlyCollection<IDistributionItem> GetInactiveItems()
            => GetAllItems()
                .Where(IsInactive)
                .ToList();

        /// <summary>
        /// Union removes duplicates by object identity. Tenant items come first, then user items.
        /// </summary>
        public IEnumerable<IDistributionItem> GetAllItems()
            => _pendingTenantItems
                .Values
                .Union(_pendingUserItems.Values);

        /// <summary>
        /// Only the in-memory items are dropped; stored changes and any running batch are left
        /// alone.
        /// </summary>
        public void ClearUser()
        {
            _pendingUserItems.Clear();
        }

        public void ClearTenant()
        {
            _pendingTenantItems.Clear();
        }




        /// <summary>
        /// Each read scans both dictionaries again, so the number can change between two reads.
        /// </summary>
        public int InactiveChangeCount => GetInactiveItems().Count;

        public bool HasErrorsAwaitingRetry
            => GetInactiveItems()
                .Any(x => x.Change.Details.FailureCount > 0);

        private bool IsInactive(IDistributionItem item) => item.Status == ProcessingStatus.Inactive;

        private ConcurrentDictionary<string, IDistributionItem> GetDictionary(ChangeDetails details)
            => IsTenant(details)
                ? _pendingTenantItems
                : _pendingUserItems;

        private bool IsTenant(ChangeDetails details) => details.Category == AudienceCategory.Tenant;
        private string GetKey(ChangeDetails details) => details.Url;
    }
}
