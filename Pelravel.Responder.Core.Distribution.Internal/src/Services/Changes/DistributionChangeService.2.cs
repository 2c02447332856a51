/*
 * Feeds distribution changes into the pending items, reloads stored changes into memory, and hands
 * inactive items to the batch runner. New changes go through an item's update and then its save,
 * while reloaded ones are set straight to Inactive. Processing works from a snapshot of inactive
 * items, tenant items first.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Contract.Model.Exceptions;
using Pelravel.Responder.Core.Distribution.Internal.Models.Item;
using Pelravel.Responder.Core.Distribution.Internal.Repositories;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Pelravel.Responder.Core.Distribution.Logging.ILogScopeExtensions;
using static Pelravel.Responder.Infrastructure.Logging.Logger.ILoggerExtensions;
using static Pelravel.Responder.Infrastructure.Util.Extensions.IEnumerableExtensions;
using static Pelravel.Responder.Infrastructure.Util.Extensions.SemaphoreSlimExtensions;

namespace Pelravel.Responder.Core.Distribution.Internal.Services.Changes;

public class DistributionChangeService(
    ILogger<DistributionChangeService> _logger,
    IPendingDistributionItems _pendingItems,
    IDistributionChangesRepository _changeRepository,
    IDistributionBatchRunner _batchRunner
) : ISessionAware, IDistributionChangeService
{
    public Task AddChangesAsync(IEnumerable<ChangeDetails> changeDetails)
        => Task.WhenAll(changeDetails.Select(AddPendingChangeAsync));

    /// <summary>
    /// Each group's batch is awaited before the next starts, so with ascending keys every tenant
    /// item is processed before user items begin. Items that become inactive during the run wait
    /// for the next call.
    /// </summary>
    public async Task ProcessInactiveChangesAsync(CancellationToken cancellationToken)
    {
        // process in priority order
        var items = _pendingItems.GetInactiveItems()
            .GroupBy(item => item.Change.Details.Category == AudienceCategory.Tenant ? 1 : 2) // tenant: 1, user/other: 2
            .OrderBy(group => group.Key);

        foreach (var item in items)
        {
            await _batchRunner.ProcessInactiveItemsAsync(item.ToList(), cancellationToken);
        }
    }

    private async Task AddPendingChangeAsync(ChangeDetails details)
    {
        using var _ = _logger.NewScope(s => s.DistributionChange(details));

        IDistributionItem item = null;
        var updated = false;
        // TryUpdateChangeAsync returns false only when the item is already Removed. Such an item
        // has already left the dictionary, so the next GetOrCreateItem returns a fresh item and
        // the loop tries again.
        while (!updated)
        {
            item = _pendingItems.GetOrCreateItem(details);
            updated = await item.TryUpdateChangeAsync(details);
        }
        // Persists only if the item is still New; a change with an older index that was ignored
        // saves nothing.
        await item.SaveNewChangeAsync();
    }

    private void AddReloaded(IEnumerable<ChangeDetails> detailsCollection)
        => detailsCollection.ForEach(AddReloaded);

    /// <summary>
    /// Skips the update and the save: an existing item keeps its current change and only becomes
    /// Inactive.
    /// </summary>
    private void AddReloaded(ChangeDetails details)
        => _pendingItems.GetOrCreateItem(details).Status = ProcessingStatus.Inactive;

    public async Task LoadCoreAsync()
    {
        var agencyChanges = await _changeRepository.GetAllAgencyAsync();
        var userChanges = await _changeRepository.GetAllUserAsync();

        AddReloaded(agencyChanges.Concat(userChanges));
    }

    /// <summary>
    /// Clears only memory; stored records stay, so LoadCoreAsync can bring them back.
    /// </summary>
    public void UnloadCore()
    {
        _pendingItems.ClearUser();
        _pendingItems.ClearTenant();
    }
}
