/*
 * Keeps one evidence item per id in a concurrent cache. Each item is built lazily, and on first
 * retrieval the service queues downloads for the representations its evidence type needs. Every
 * retrieval goes through an EvidenceItemContainer, whose lock makes the factory and the
 * initializer each run once per id, even under concurrent calls. New items are registered with the
 * sync summary so their sync state is aggregated. Unload marks every item obsolete and empties the
 * cache and sync tracking, while session start removes stored media whose ids are not in the
 * cache.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Context;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Deleter;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Media.Internal.Evidence
{
    public class EvidenceService : IEvidenceService, IInternalEvidenceService, ISessionAware
    {
        /// <summary>
        /// Keyed by evidence id. It holds containers rather than items, so item creation and
        /// download queuing are deferred and happen once per id.
        /// </summary>
        private readonly ConcurrentDictionary<string, EvidenceItemContainer> _media = new ();
        private readonly IMediaFactory _mediaFactory;
        private readonly IOrphanedMediaDeleter _mediaDeleter;
        private readonly IPendingTaskRunner _thumbnailPendingTaskRunner;
        private readonly IPendingTaskRunner _fullMediaPendingTaskRunner;
        private readonly IPendingTaskRunner _contentLinkPendingTaskRunner;
        private readonly IUserSessionService _sessionService;
        /// <summary>
        /// Aggregates the sync state of every item created here; items are added in CreateItem and
        /// the tracking is cleared on Unload.
        /// </summary>
        private readonly EvidenceServiceSyncSummary _syncStatus;

        public EvidenceService(IMediaFactory mediaFactory, IPendingTaskRunnerFactory pendingTaskRunnerFactory,
            IOptions<EvidenceSettings> settingsOptions, IOrphanedMediaDeleter mediaDeleter, IUserSessionService sessionService)
        {
            _syncStatus = new EvidenceServiceSyncSummary();
            _mediaFactory = mediaFactory;
            _mediaDeleter = mediaDeleter;
            var settings = settingsOptions.Value;

            // Each runner is built from its own settings section, so thumbnail, full media and
            // content link downloads are queued independently.
            _thumbnailPendingTaskRunner = pendingTaskRunnerFactory.Create(settings.DownloadThumbnailRunner);
            _fullMediaPendingTaskRunner = pendingTaskRunnerFactory.Create(settings.DownloadFullMediaRunner);
            _contentLinkPendingTaskRunner = pendingTaskRunnerFactory.Create(settings.DownloadContentLinkRunner);
            _sessionService = sessionService;
        }

        public ISyncStatusAggregator SyncStatus => _syncStatus;

        /// <summary>
        /// Reading Value creates the item if needed, then EnsureInitialized queues its downloads
        /// once; since initialization runs under the container's lock, this returns only after the
        /// item's downloads have been queued.
        /// </summary>
        private IInternalEvidenceItem GetItem(EvidenceItemContainer container)
        {
            var itemValue = container.Value;
            container.EnsureInitialized();
            return itemValue;
        }

        public IEvidenceItem GetOrCreateItem(string id, EvidenceType type) => GetOrCreateInternalItem(id, type);

        public IEvidenceItem GetItemById(string id) => GetInternalItemById(id);

        /// <summary>
        /// Looks up without creating: an unknown id returns null, while a known one is initialized
        /// exactly as in GetOrCreateInternalItem.
        /// </summary>
        public IInternalEvidenceItem GetInternalItemById(string id)
        {
            if (_media.TryGetValue(id, out var evidenceItem))
            {
                return GetItem(evidenceItem);
            }

            return null;
        }

        public IInternalEvidenceItem GetOrCreateInternalItem(string id, EvidenceType type)
        {
            // A container is built on every call, but GetOrAdd keeps only the first one stored for
            // an id; a discarded container never reads Value, so it creates no item and queues
            // nothing. The type of later calls is ignored: GetOrCreate("a", Photo) followed by
            // GetOrCreate("a", Video) returns the Photo item.
            var container = _media.GetOrAdd(id, CreateItemContainer(id, type));
            return GetItem(container);
        }

        private EvidenceItemContainer CreateItemContainer(string id, EvidenceType evidenceType)
            => new (id, evidenceType, CreateItem, InitializeItem);

        /// <summary>
        /// Picks the ordered representation list for the type, asks the factory for the item and
        /// registers it with the sync summary; an undefined enum value throws before any item is
        /// created.
        /// </summary>
        private IInternalEvidenceItem CreateItem(string id, EvidenceType evidenceType)
        {
            EvidenceRepresentation[] representations;
            switch (evidenceType)
            {
                case EvidenceType.Audio:
                case EvidenceType.Pdf:
                    representations = new[]
                    {
                        EvidenceRepresentation.Full,
                        EvidenceRepresentation.Description,
                    };
                    break;
                case EvidenceType.Photo:
                    representations = new[]
                    {
                        EvidenceRepresentation.Thumbnail,
                        EvidenceRepresentation.Placeholder,
                        EvidenceRepresentation.Full,
                        EvidenceRepresentation.Description,
                    };
                    break;
                case EvidenceType.Video:
                    representations = new[]
                    {
                        EvidenceRepresentation.Thumbnail,
                        EvidenceRepresentation.Placeholder,
                        EvidenceRepresentation.Description,
                    };
                    break;
                case EvidenceType.File:
                    representations = new[]
                    {
                        EvidenceRepresentation.Description,
                    };
                    break;
                case EvidenceType.Unknown:
                    representations = new[]
                    {
                        EvidenceRepresentation.Description,
                    };
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(evidenceType), evidenceType, null);
            }

            var evidenceItem = _mediaFactory.CreateEvidenceItem(id, evidenceType, representations);
            _syncStatus.OnItemAdded(evidenceItem);
            return evidenceItem;
        }

        /// <summary>
        /// The download set differs from CreateItem's list: Video queues ContentLink, which
        /// CreateItem does not list for it, and Description is never queued.
        /// </summary>
        private void InitializeItem(IInternalEvidenceItem evidenceItem, EvidenceType type)
        {
            switch (type)
            {
                case EvidenceType.Photo:
                    InitializeItem(evidenceItem,
                        EvidenceRepresentation.Full, EvidenceRepresentation.Placeholder, EvidenceRepresentation.Thumbnail);
                    break;
                case EvidenceType.Audio:
                case EvidenceType.Pdf:
                    InitializeItem(evidenceItem,
                        EvidenceRepresentation.Full);
                    break;
                case EvidenceType.Video:
                    InitializeItem(evidenceItem,
                        EvidenceRepresentation.ContentLink, EvidenceRepresentation.Placeholder, EvidenceRepresentation.Thumbnail);
                    break;
                case EvidenceType.File:
                case EvidenceType.Unknown:
                    // DO NOT initialize the plain files, as we don't even want to attempt to download them
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Each representation is routed to its runner and queued only if the item lacks it.
        /// </summary>
        private void InitializeItem(IInternalEvidenceItem evidenceItem, params EvidenceRepresentation[] representations)
        {
            foreach (var evidenceRepresentation in representations)
            {
                var taskRunner = GetRepresentationTaskRunner(evidenceRepresentation);
                AddDownloadRunner(evidenceItem, evidenceRepresentation, _mediaFactory, taskRunner);
            }
        }

        /// <summary>
        /// Placeholder shares the full media runner with Full; a representation without a
        /// runner, such as Description, throws.
        /// </summary>
        private IPendingTaskRunner GetRepresentationTaskRunner(EvidenceRepresentation evidenceRepresentation) =>
            evidenceRepresentation switch
            {
                EvidenceRepresentation.Thumbnail => _thumbnailPendingTaskRunner,
                EvidenceRepresentation.Full => _fullMediaPendingTaskRunner,
                EvidenceRepresentation.Placeholder => _fullMediaPendingTaskRunner,
                EvidenceRepresentation.ContentLink => _contentLinkPendingTaskRunner,
                _ => throw new ArgumentOutOfRangeException(nameof(evidenceRepresentation), evidenceRepresentation, null),
            };

        /// <summary>
        /// Marks each cached item obsolete, then empties the cache and sync tracking; a later
        /// GetOrCreate for the same id builds and queues a fresh item.
        /// </summary>
        public void Unload()
        {
            _media.Values.ForEach(x => x.Value.RequestObsolete());
            _media.Clear();
            _syncStatus.ClearTrackedItems();
        }

        public void SessionStarted()
        {
            // Runs the orphan cleanup in the background within the session instead of blocking
            // session start.
            _sessionService.FireAndForgetInSession(DeleteOrphanedMediaAsync, true);
        }

        private Task DeleteOrphanedMediaAsync(CancellationToken cancellationToken)
        {
            // The deleter receives the ids cached when the task runs; ids added afterwards are not
            // in the set.
            var activeMediaKeys = _media.Keys.ToHashSet();
            return _mediaDeleter.DeleteOrphanedMediaAsync(activeMediaKeys, cancellationToken);
        }

        private static void AddDownloadRunner(IInternalEvidenceItem item, EvidenceRepresentation representation,
            IMediaFactory factory, IPendingTaskRunner taskRunner)
        {
            // Skips representations already present, so an item whose thumbnail is already
            // available gets no thumbnail task.
            if (!item.RepresentationAvailable(representation))
            {
                taskRunner.Add(factory.CreateDownloadMediaPendingTask(item, representation));
            }
        }
    }

    /// <summary>
    /// Builds one evidence item on demand and runs its initializer once. Both steps share _lock,
    /// and because C# locks are reentrant, EnsureInitialized can read Value while holding it.
    /// </summary>
    internal class EvidenceItemContainer
    {
        private readonly string _id;
        private readonly Func<string, EvidenceType, IInternalEvidenceItem> _factory;
        private readonly Action<IInternalEvidenceItem, EvidenceType> _initializer;
        private readonly object _lock = new ();
        private IInternalEvidenceItem _value;
        private readonly EvidenceType _evidenceType;
        /// <summary>
        /// Set only after the initializer returns; if the initializer throws, the flag stays false
        /// and the next retrieval tries again.
        /// </summary>
        private bool _initialized;

        public EvidenceItemContainer(string id, EvidenceType evidenceType, Func<string, EvidenceType, IInternalEvidenceItem> factory,
            Action<IInternalEvidenceItem, EvidenceType> initializer)
        {
            _id = id;
            _evidenceType = evidenceType;
            _factory = factory;
            _initializer = initializer;
        }

        /// <summary>
        /// Creates the item on first read; if the factory throws, _value stays null and a later
        /// read retries.
        /// </summary>
        public IInternalEvidenceItem Value
        {
            get
            {
                lock (_lock)
                {
                    if (_value == null)
                    {
                        _value = _factory(_id, _evidenceType);
                    }

                    return _value;
                }
            }
        }

        public void EnsureInitialized()
        {
            lock (_lock)
            {
                if (!_initialized)
                {
                    _initializer(Value, _evidenceType);
                    _initialized = true;
                }
            }
        }
    }
}

namespace Pelravel.Responder.Core.Media.Internal.Evidence
{
    /// <summary>
    /// Adds an item's SyncSummary to, or removes it from, the aggregation done by the base
    /// SyncStatusAggregator.
    /// </summary>
    public class EvidenceServiceSyncSummary : SyncStatusAggregator
    {
        internal void OnItemRemoved(IEvidenceItem item)
        {
            UnTrackItemStateChange(item.SyncSummary);
        }

        internal void OnItemAdded(IEvidenceItem item)
        {
            TrackItemStateChange(item.SyncSummary);
        }
    }
}
