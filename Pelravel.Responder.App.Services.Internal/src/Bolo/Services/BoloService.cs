/*
 * Keeps the in-memory set of lookout bulletins (bolos) in step with local storage and with
 * streamed BoloChanges messages. LoadAsync fills the cache from the repository and deletes expired
 * entries from storage. Stream messages are handled one at a time under a semaphore. Within each
 * message, additions are applied before removals, in both the cache and the repository. Callers
 * observe the cache through ConnectToBoloChanges. Unload empties only the cache and leaves stored
 * bolos in place.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Bolo.Services;
using Pelravel.Responder.App.Services.Internal.Bolo.Dtos;
using Pelravel.Responder.App.Services.Internal.Bolo.Models;
using Pelravel.Responder.App.Services.Internal.Bolo.Repositories;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Storage.Repositories;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Services
{
    public class BoloService : IBoloService, ISessionAware
    {
        private readonly ILogger<BoloService> _logger;
        private readonly IBoloRepository _repository;
        private readonly IEvidenceService _evidenceService;
        private readonly Infrastructure.System.Timers.ITimeProvider _timeProvider;
        /// <summary>
        /// This cache is the live set, keyed by bolo Id. A later add with the same Id replaces the
        /// entry.
        /// </summary>
        private readonly SourceCache<IBoloInternal, string> _boloCache = new(bolo => bolo.Id);
        /// <summary>
        /// Allows only one streamed change message to be applied at a time, so overlapping adds and
        /// removes cannot interleave.
        /// </summary>
        private readonly SemaphoreSlim _webSocketSemaphore = new(1, 1);

        public BoloService(ILogger<BoloService> logger, IBoloRepository repository, 
            IEvidenceService evidenceService, IStreamingResponseRegister responseRegister,
            Infrastructure.System.Timers.ITimeProvider timeProvider)
        {
            _logger = logger;
            _repository = repository;
            _evidenceService = evidenceService;
            _timeProvider = timeProvider;

            // Registers the stream callback in the constructor, so changes can arrive before
            // LoadAsync has run.
            responseRegister.RegisterForResponse<BoloChanges>(OnWebSocketBoloChanges);
        }

        /// <summary>
        /// Exposes the internal bolo type to subscribers only as the public IBolo interface.
        /// </summary>
        public IObservable<IChangeSet<IBolo, string>> ConnectToBoloChanges()
        {
            return _boloCache.Connect()
                .Cast<IBoloInternal, string, IBolo>(bolo => bolo);
        }

        /// <summary>
        /// Bolos with a null or empty ETag are left out of the result.
        /// </summary>
        public IReadOnlyCollection<ExistingBolo> GetExistingBolos()
        {
            return _boloCache.Items
                .Where(x => !string.IsNullOrEmpty(x.ETag))
                .Select(b => new ExistingBolo
                {
                    Etag = b.ETag,
                    Id = b.Id
                })
                .ToList();
        }

        /// <summary>
        /// Computes a single "now" value so the expired set and the kept set are complementary.
        /// Every stored bolo is either cached or deleted from storage, never both.
        /// </summary>
        public async Task LoadAsync()
        {
            var annotatedBolos = (await _repository.GetAllAsync()).ToList();
            var now = _timeProvider.GetUtcNow();
            // This query is lazy and only runs when the removal tasks are built below. It still
            // uses the same "now" value.
            var expiredBolos = annotatedBolos.Where(x => IsBoloExpired(x, now));
            annotatedBolos
                .Where(x => !IsBoloExpired(x, now))
                .Select(CreateBolo)
                .ForEach(s => _boloCache.AddOrUpdate(s));

            await Task.WhenAll(expiredBolos.Select(x => _repository.RemoveAsync(x.Id)));
        }

        /// <summary>
        /// A null DeleteAfter never expires. Expiry is inclusive: a DeleteAfter of 10:00 checked at
        /// exactly 10:00 counts as expired.
        /// </summary>
        private static bool IsBoloExpired(AnnotatedBolo bolo, DateTimeOffset now)
        {
            return bolo.DeleteAfter != null && bolo.DeleteAfter <= now;
        }

        /// <summary>
        /// Clears only the in-memory cache; the repository keeps its bolos for the next LoadAsync.
        /// </summary>
        public void Unload()
        {
            _boloCache.Clear();
        }

        private async Task OnWebSocketBoloChanges(BoloChanges response, CancellationToken cancellationToken)
        {
            // Passes the cancellation token to the semaphore wait, so a cancelled message may stop
            // waiting before its update starts.
            await _webSocketSemaphore.RunAsync(() => UpdateFromChangesUnsafeAsync(response), cancellationToken);
        }

        private async Task UpdateFromChangesUnsafeAsync(BoloChanges response)
        {
            // A message with no adds and no removes is logged and ignored.
            if ((response.AddBolos == null || response.AddBolos.Count <= 0) 
                && (response.RemoveBolos == null || response.RemoveBolos.Count <= 0))
            {
                _logger.LogInformation("No changes defined in BoloChanges");
                return;
            }

            // Adds are awaited before removals start. If an Id appears in both lists, it ends up
            // removed from the cache and, unless the write fails, from storage as well.
            await AddBolosToCacheUnsafeAsync(response.AddBolos);
            await RemoveBolosFromCacheUnsafeAsync(response.RemoveBolos);
        }

        private async Task AddBolosToCacheUnsafeAsync(ICollection<AddBoloResponse>? addBoloResponses)
        {
            if (addBoloResponses == null || addBoloResponses.Count == 0)
            {
                return;
            }

            var updateTasks = new List<Task>();

            foreach (var addBoloResponse in addBoloResponses)
            {
                var id = addBoloResponse.Id;
                // An existing bolo is updated in place, so subscribers keep the same object. Only
                // new Ids create a cache entry.
                var boloOptional = _boloCache.Lookup(id);

                var annotatedBolo = new AnnotatedBolo(addBoloResponse);
                if (!boloOptional.HasValue)
                {
                    var bolo = CreateBolo(annotatedBolo);
                    _boloCache.AddOrUpdate(bolo);
                }
                else
                {
                    var existingBolo = boloOptional.Value;
                    existingBolo.UpdateFromDto(annotatedBolo);
                }

                // New and updated bolos are both written to storage. The writes run concurrently
                // and are awaited together below.
                updateTasks.Add(TryPutUnsafeAsync(annotatedBolo));
            }

            await Task.WhenAll(updateTasks);
        }

        private async Task RemoveBolosFromCacheUnsafeAsync(IEnumerable<string>? ids)
        {
            // Materialises the Ids once, so the same list drives both the cache removal and the
            // storage removal.
            var removeBolos = ids.ToNonNull().ToList();

            // The cache is updated before storage, so subscribers see the removal even if a
            // storage delete later fails.
            removeBolos.ForEach(id => _boloCache.Remove(id));
            await Task.WhenAll(removeBolos.Select(TryRemoveUnsafeAsync));
        }

        /// <summary>
        /// Catches and logs any storage failure. One bad write cannot fault Task.WhenAll or stop
        /// the other bolos from being processed, but the cache then holds a bolo that storage
        /// lacks.
        /// </summary>
        private async Task TryPutUnsafeAsync(AnnotatedBolo annotatedBolo)
        {
            try
            {
                await _repository.PutAsync(annotatedBolo);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to add bolo {id} to repository", annotatedBolo.Id);
            }
        }

        /// <summary>
        /// Like TryPutUnsafeAsync, this logs a failed delete instead of throwing.
        /// </summary>
        private async Task TryRemoveUnsafeAsync(string id)
        {
            try
            {
                await _repository.RemoveAsync(id);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to remove bolo {id} from repository", id);
            }
        }

        /// <summary>
        /// Builds a bolo with only its Id and the evidence service, then fills it from the DTO. New
        /// bolos are therefore filled by the same update path as existing ones.
        /// </summary>
        private Bolo.Models.Bolo CreateBolo(AnnotatedBolo annotatedBolo)
        {
            var bolo = new Bolo.Models.Bolo(annotatedBolo.Id, _evidenceService);
            bolo.UpdateFromDto(annotatedBolo);
            return bolo;
        }
    }
}
