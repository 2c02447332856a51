/*
 * Queues incoming distribution changes as in-memory items, persists them, and later runs the ones
 * waiting to be sent in batches ordered by audience category. AddChangesAsync gets or creates one
 * item per change Url through the shared pending-items store, updates it and saves it as Inactive.
 * ProcessInactiveChangesAsync takes a snapshot of the inactive items and hands each category group
 * to the batch runner, one group after another. LoadCoreAsync rebuilds the store from both stored
 * scopes, and UnloadCore empties it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Internal.Models.Item;
using Pelravel.Responder.Core.Distribution.Internal.Repositories;
using Pelravel.Responder.Core.Distribution.Logging;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Internal.Services.Changes
{
    public class DistributionChangeService
        : ISessionAware
        , IDistributionChangeService
    {
        private ILogger<DistributionChangeService> _logger;
        private readonly IDistributionChangesRepository _changeRepository;
        private readonly IDistributionBatchRunner _batchRunner;
        private readonly IPendingDistributionItems _pendingItems;

        public DistributionChangeService(
            ILogger<DistributionChangeService> logger,
            IPendingDistributionItems pendingItems,
            IDistributionChangesRepository changeRepository,
            IDistributionBatchRunner batchRunner)
        {
            _logger = logger;

            _pendingItems = pendingItems;
            _changeRepository = changeRepository;
            _batchRunner = batchRunner;
        }

        /// <summary>
        /// Every change starts its own add at once, and the returned task waits for all of them. An
        /// empty sequence completes immediately.
        /// </summary>
        public Task AddChangesAsync(IEnumerable<ChangeDetails> changeDetails)
            => Task.WhenAll(changeDetails
                .Select(AddPendingChangeAsync));

        public async Task ProcessInactiveChangesAsync(CancellationToken cancellationToken)
        {
            using (_logger.NewScope(s => s.Operation(CommsOperation.PendingDistributionChanges)))
            {
                _logger.LogStartOperation("Starting processing inactive distribution changes");

                // Failures are logged here and not rethrown, so a failed run ends quietly. Items
                // it did not finish stay in the store for a later call.
                try
                {
                    await DoProcessInactiveChangesAsync(cancellationToken);
                    _logger.LogEndOperationSuccess("Completed processing inactive distribution changes");
                }
                catch (Exception ex)
                {
                    _logger.LogEndOperationFailure(ex, "Error processing inactive distribution changes");
                }
            }
        }

        private async Task DoProcessInactiveChangesAsync(CancellationToken cancellationToken)
        {
            // The list is fixed before grouping, so items that become inactive during this run
            // wait for the next call.
            var items = _pendingItems.GetInactiveItems();
            var itemGroups = items
                .GroupBy(CategoryOrdinal)
                .OrderBy(group => group.Key);

            // Each group is awaited before the next one starts. Ordinal 1 (tenant) therefore
            // finishes before 2, and 2 finishes before 3.
            foreach (var group in itemGroups)
            {
                await _batchRunner.ProcessInactiveItemsAsync(group.ToList(), cancellationToken);
            }
        }

        private async Task AddPendingChangeAsync(ChangeDetails details)
        {
            using (_logger.NewScope(s => s.DistributionChange(details)))
            {
                IDistributionItem? item = null;
                var saved = false;

                // TryUpdateChangeAsync returns false only for an item already marked Removed,
                // which has also left the store. The next GetOrCreateItem then builds a fresh item
                // for the same Url.
                while (!saved)
                {
                    item = _pendingItems.GetOrCreateItem(details);
                    saved = await item.TryUpdateChangeAsync(details);
                }

                // The loop runs at least once, so item is set here. The change is persisted only
                // if the update left it New.
                await item!.SaveNewChangeAsync();
            }
        }

        private void AddReloaded(IEnumerable<ChangeDetails> detailsCollection)
            => detailsCollection.ForEach(AddReloaded);

        /// <summary>
        /// Reloaded changes come straight from storage, so they are marked Inactive without being
        /// saved again. If two stored entries share a Url, the first one's change is kept.
        /// </summary>
        private void AddReloaded(ChangeDetails details)
            => _pendingItems.GetOrCreateItem(details).Status = ProcessingStatus.Inactive;

        public async Task LoadCoreAsync()
        {
            var agencyChanges = await _changeRepository.GetAllAgencyAsync();
            var userChanges = await _changeRepository.GetAllUserAsync();

            // Agency changes are added first, so on a duplicate Url the agency copy is the one
            // that stays in memory.
            AddReloaded(agencyChanges.Concat(userChanges));
        }

        /// <summary>
        /// Only the in-memory items are dropped; stored changes stay, so LoadCoreAsync can bring
        /// them back.
        /// </summary>
        public void UnloadCore()
        {
            _pendingItems.ClearUser();
            _pendingItems.ClearTenant();
        }

        /// <summary>
        /// Sets the batch order: tenant changes give 1, user Preferences changes give 3 and every
        /// other user change gives 2. For example, a user change of type Preferences skips the
        /// tenant check and returns 3, so it runs in the last batch.
        /// </summary>
        internal static int CategoryOrdinal(IDistributionItem item)
        {
            var category = item.Change.Details.Category;
            var type = item.Change.Details.Type;

            if (category == AudienceCategory.Tenant)
            {
                return 1;
            }

            if (type == ResourceType.Preferences)
            {
                return 3;
            }

            return 2;
        }
    }
}
