/*
 * Tracks the latest tenant and user distribution indexes in memory and persists them through the
 * index repository. For each incoming batch only the last tenant change and the last non-tenant
 * change move their index, so a batch writes at most two values. LoadCoreAsync fills the in-memory
 * values from the repository and UnloadCore clears them to null, while every read and write of
 * them goes through a lock so other threads see whole values.
 */
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Internal.Repositories;
using Pelravel.Responder.Core.Distribution.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Internal.Services.Indexes
{
    public class DistributionIndexService : IDistributionIndexService, IDistributionLatestIndexService, ISessionAware
    {
        private readonly ILogger<DistributionIndexService> _logger;
        private readonly IDistributionIndexRepository _indexRepository;

        /// <summary>
        /// One-count semaphore shared by tenant and user repository writes, so at most one of them
        /// runs at a time.
        /// </summary>
        private readonly SemaphoreSlim _indexesSemaphore = new(1, 1);
        private string? _latestUserIndex;
        private string? _latestTenantIndex;
        private readonly object _latestLock = new();
        public DistributionIndexService(ILogger<DistributionIndexService> logger,
                                        IDistributionIndexRepository indexRepository)
        {
            _logger = logger;
            _indexRepository = indexRepository;
        }

        public string? LatestUserIndex
        {
            get
            {
                lock (_latestLock)
                    return _latestUserIndex;
            }
            set
            {
                lock (_latestLock)
                    _latestUserIndex = value;
            }
        }

        public string? LatestTenantIndex
        {
            get
            {
                lock (_latestLock)
                    return _latestTenantIndex;
            }
            set
            {
                lock (_latestLock)
                    _latestTenantIndex = value;
            }
        }

        public async Task UpdateIndexesAsync(IEnumerable<ChangeDetails> changes)
        {
            var changeList = changes.ToList();

            // Last match per category wins: for changes tenant 5, user 7, tenant 8 the tenant
            // index becomes 8 and the user index 7; any change whose Category is not Tenant counts
            // as a user change.
            ChangeDetails? lastTenantChange = changeList.LastOrDefault(change => IsTenant(change));
            ChangeDetails? lastUserChange = changeList.LastOrDefault(change => !IsTenant(change));

            // Tenant is written before user, each write awaited before the next starts.
            if (lastTenantChange != null)
                await UpdateIndexAsync(lastTenantChange);
            if (lastUserChange != null)
                await UpdateIndexAsync(lastUserChange);
        }

        private async Task UpdateIndexAsync(ChangeDetails change)
        {
            if (IsTenant(change))
                await UpdateTenantIndexAsync(change.Index);
            else
                await UpdateUserIndexAsync(change.Index);
        }

        private bool IsTenant(ChangeDetails change) => change.Category == AudienceCategory.Tenant;

        private Task UpdateTenantIndexAsync(string index)
        {
            _logger.LogInformation("Updating tenant distribution index from {fromIndex} to {toIndex}",
                                   LatestTenantIndex, index);

            // The in-memory value changes before the repository write is awaited and is not
            // restored if that write throws.
            LatestTenantIndex = index;

            return _indexesSemaphore.RunAsync(
                () => _indexRepository.PutAgencyAsync(new DistributionIndex(index)));
        }

        private Task UpdateUserIndexAsync(string index)
        {
            _logger.LogInformation("Updating user distribution index from {fromIndex} to {toIndex}",
                                   LatestUserIndex, index);

            LatestUserIndex = index;

            return _indexesSemaphore.RunAsync(
                () => _indexRepository.PutUserAsync(new DistributionIndex(index)));
        }

        public async Task LoadCoreAsync()
        {
            // A missing stored index leaves the matching property null.
            DistributionIndex? tenant = await _indexRepository.TryGetAgencyAsync();
            DistributionIndex? user = await _indexRepository.TryGetUserAsync();

            LatestTenantIndex = tenant?.Value;
            LatestUserIndex = user?.Value;
        }

        public void UnloadCore()
        {
            LatestTenantIndex = null;
            LatestUserIndex = null;
        }

    }
}
