/*
 * Keeps an in-memory map of evidence items keyed by id, creates each item when it is first
 * requested, and queues download tasks for representations the item does not yet have. Lookups go
 * through GetItem, which builds the item through the container's factory (CreateItem, which also
 * registers it with the sync summary) and then runs InitializeItem once. InitializeItem places one
 * download task per missing representation on one of three pending-task runners. Unload marks
 * items obsolete and empties the map and sync tracking. SessionStarted schedules deletion of
 * stored media whose ids are not in the map.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Context;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Deleter;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Media.Internal.Evidence;

public class EvidenceService : IEvidenceService, IInternalEvidenceService, ISessionAware
{
    private readonly IMediaFactory _mediaFactory;
    private readonly IOrphanedMediaDeleter _mediaDeleter;

    /// <summary>
    /// Each id maps to one container, and the container builds its item only when Value is first
    /// read.
    /// </summary>
    private readonly ConcurrentDictionary<string, EvidenceItemContainer> _media = new();
    private readonly IPendingTaskRunner _thumbnailPendingTaskRunner;
    private readonly IPendingTaskRunner _fullMediaPendingTaskRunner;
    private readonly IPendingTaskRunner _contentLinkPendingTaskRunner;
    
    private readonly IUserSessionService _sessionService;
    private readonly EvidenceServiceSyncSummary _syncStatus;

    public ISyncStatusAggregator SyncStatus => _syncStatus;

    public EvidenceService(
        IMediaFactory mediaFactory,
        IPendingTaskRunnerFactory pendingTaskRunnerFactory,
        IOptions<EvidenceSettings> settingsOptions,
        IOrphanedMediaDeleter mediaDeleter,
        IUserSessionService sessionService)
    {
        _syncStatus = new EvidenceServiceSyncSummary();
        
        _mediaFactory = mediaFactory;
        _mediaDeleter = mediaDeleter;
        var settings = settingsOptions.Value;
        _thumbnailPendingTaskRunner = pendingTaskRunnerFactory.Create(settings.DownloadThumbnailRunner);
        _fullMediaPendingTaskRunner = pendingTaskRunnerFactory.Create(settings.DownloadFullMediaRunner);
        _contentLinkPendingTaskRunner = pendingTaskRunnerFactory.Create(settings.DownloadContentLinkRunner);
        _sessionService = sessionService;
    }

    /// <summary>
    /// Value is read before EnsureInitialized, so the initializer receives the same instance that
    /// is returned.
    /// </summary>
    private IInternalEvidenceItem GetItem(EvidenceItemContainer container)
    {
        var item = container.Value;
        container.EnsureInitialized();
        return item;
    }
    
    public IEvidenceItem GetOrCreateItem(string id, EvidenceType type)
    {
        return GetOrCreateInternalItem(id, type);
    }

    /// <summary>
    /// Unknown ids return null without creating anything. A known id whose container is not yet
    /// built is created and initialized by this read.
    /// </summary>
    public IEvidenceItem? GetItemById(string id)
    {
        if (_media.TryGetValue(id, out var value))
        {
            return GetItem(value);
        }

        return null;
    }

    public IInternalEvidenceItem GetOrCreateInternalItem(string id, EvidenceType type)
    {
        // GetOrAdd receives a ready-made container, so one is allocated even when the id exists. A
        // discarded container never reads Value and so never calls CreateItem. The type is ignored
        // for an existing id: after ("a", Photo), a call with ("a", Video) returns the Photo item.
        var value = _media.GetOrAdd(id, CreateItemContainer(id, type));
        return GetItem(value);
    }

    private EvidenceItemContainer CreateItemContainer(string id, EvidenceType evidenceType)
    {
        return new EvidenceItemContainer(
            id,
            evidenceType,
            factory: CreateItem,
            initializer: InitializeItem);
    }

    private IInternalEvidenceItem CreateItem(string id, EvidenceType evidenceType)
    {
        // Sets which representations the item expects for its type. Audio and Unknown get an empty
        // array. An unlisted value throws, and the exception surfaces from the container's Value.
        var expectedRepresentations = evidenceType switch
        {
            EvidenceType.Photo => new[] { EvidenceRepresentation.Thumbnail, EvidenceRepresentation.Placeholder, EvidenceRepresentation.Full },
            EvidenceType.Document => new[] { EvidenceRepresentation.Full },
            EvidenceType.Video => new[] { EvidenceRepresentation.Thumbnail, EvidenceRepresentation.Placeholder },
            EvidenceType.Audio => new EvidenceRepresentation[] { },
            EvidenceType.Unknown => new EvidenceRepresentation[] { },
            _ => throw new ArgumentOutOfRangeException(nameof(evidenceType), evidenceType, null)
        };

        var item = _mediaFactory.CreateEvidenceItem(id, evidenceType, expectedRepresentations);
        // Registers the item's SyncSummary with the aggregate as soon as the item exists, before
        // it is initialized.
        _syncStatus.OnItemAdded(item);
        return item;
    }

    /// <summary>
    /// Video queues ContentLink, Placeholder and Thumbnail, while CreateItem lists only Thumbnail
    /// and Placeholder as expected for it.
    /// </summary>
    private void InitializeItem(IInternalEvidenceItem evidenceItem, EvidenceType type)
    {
        switch (type)
        {
            case EvidenceType.Photo:
                InitializeItem(evidenceItem, EvidenceRepresentation.Full, EvidenceRepresentation.Placeholder, EvidenceRepresentation.Thumbnail);
                break;
            case EvidenceType.Document:
                InitializeItem(evidenceItem, EvidenceRepresentation.Full);
                break;
            case EvidenceType.Video:
                InitializeItem(evidenceItem, EvidenceRepresentation.ContentLink, EvidenceRepresentation.Placeholder, EvidenceRepresentation.Thumbnail);
                break;
            case EvidenceType.Audio:
            case EvidenceType.Unknown:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
    
    private void InitializeItem(IInternalEvidenceItem evidenceItem, params EvidenceRepresentation[] representations)
    {
        foreach (var representation in representations)
        {
            var taskRunner = GetRepresentationTaskRunner(representation);
            AddDownloadRunner(evidenceItem, representation, _mediaFactory, taskRunner);
        }
    }

    /// <summary>
    /// Full and Placeholder share the full-media runner, so a Photo can place two tasks on that
    /// runner.
    /// </summary>
    private IPendingTaskRunner GetRepresentationTaskRunner(EvidenceRepresentation evidenceRepresentation)
    {
        return evidenceRepresentation switch
        {
            EvidenceRepresentation.Thumbnail => _thumbnailPendingTaskRunner,
            EvidenceRepresentation.Full => _fullMediaPendingTaskRunner,
            EvidenceRepresentation.Placeholder => _fullMediaPendingTaskRunner,
            EvidenceRepresentation.ContentLink => _contentLinkPendingTaskRunner,
            _ => throw new ArgumentOutOfRangeException(nameof(evidenceRepresentation), evidenceRepresentation, null)
        };
    }

    public void Unload()
    {
        // Reading Value on a container not yet built creates its item here, adding it to the sync
        // summary. ClearTrackedItems then drops it along with the rest.
        _media.Values.ForEach(x => x.Value.RequestObsolete());
        _media.Clear();
        _syncStatus.ClearTrackedItems();
    }

    public void SessionStarted()
    {
        // The orphan scan runs in the background. Its set of known ids is taken when the task
        // runs, not when the session starts.
        _sessionService.FireAndForgetInSession(DeleteOrphanedMediaAsync, true);
    }
    
    private Task DeleteOrphanedMediaAsync(CancellationToken cancellationToken)
    {
        // The key snapshot is the only list of live ids. Stored media for any id not requested
        // through this service so far counts as orphaned.
        var knownIds = _media.Keys.ToHashSet();
        return _mediaDeleter.DeleteOrphanedMediaAsync(knownIds, cancellationToken);
    }

    private static void AddDownloadRunner(
        IInternalEvidenceItem item,
        EvidenceRepresentation representation,
        IMediaFactory factory,
        IPendingTaskRunner taskRunner)
    {
        // A representation that is already available gets no download task.
        if (!item.RepresentationAvailable(representation))
        {
            taskRunner.Add(factory.CreateDownloadMediaPendingTask(item, representation));
        }
    }
}
