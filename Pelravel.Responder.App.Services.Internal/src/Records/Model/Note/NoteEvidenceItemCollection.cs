/*
 * Keeps one entry per attachment id for a note, holding the shared evidence item and the media
 * note items that show it. It subscribes to each entry's sync state and metadata changes, and
 * raises ItemAdded or ItemRemoved only when an entry appears or disappears. Adding the first media
 * reference or an attachment creates an entry; removing the last media reference, or the
 * attachment itself, drops it. Server refreshes either replace the local set outright or run a
 * three-way merge against the attachment ids last known from the server. That id list is restored
 * from the saved note and kept current after each refresh or successful send.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Internal.Records.Util;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;
using EvidenceType = Pelravel.Responder.Core.Media.Evidence.EvidenceType;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public class NoteEvidenceItemCollection : SyncStatusAggregator, INoteEvidenceItemCollection, IEvidenceStateChangedListener
{
    private readonly INoteInternal _note;
    private readonly IEvidenceService _evidenceService;
    private readonly ILogger<NoteEvidenceItemCollection> _logger;
    /// <summary>
    /// Keyed by evidence item id, which is also the attachment id.
    /// </summary>
    private readonly Dictionary<string, NoteEvidenceItemReferences> _references;
    public event EventHandler<INoteEvidenceItemReferences>? ItemAdded;
    public event EventHandler<INoteEvidenceItemReferences>? ItemRemoved;

    /// <summary>
    /// Base set for the three-way merge: the attachment ids last confirmed by the server, whether
    /// received or sent.
    /// </summary>
    private List<string> _lastKnownServerAttachmentIds = [];

    public NoteEvidenceItemCollection(INoteInternal note,
        IEvidenceService evidenceService, ILoggerFactory loggerFactory)
        : base(note.Lock, Guid.NewGuid().ToString())
    {
        _note = note;
        _evidenceService = evidenceService;
        _logger = loggerFactory.CreateLogger<NoteEvidenceItemCollection>();
        _references = [];
    }

    public IReadOnlyCollection<INoteEvidenceItemReferences> Values
    {
        get { lock (Lock) { return _references.Values.ToList(); } }
    }

    public int EvidenceCount
    {
        get { lock (Lock) { return _references.Count; } }
    }

    /// <summary>
    /// Returns how many media note items currently point at the item's evidence; a null item, a
    /// null id or an unknown id all give 0.
    /// </summary>
    public int GetItemReferenceCount(IEvidenceItem item)
    {
        lock (Lock)
        {
            if (item == null || item.Id == null)
            {
               return 0;
            }

            return _references.TryGetValue(item.Id, out var references) ? references.Count : 0;
        }
    }

    public bool TryGetValue(string attachmentId, out NoteEvidenceItemReferences references)
    {
        return _references.TryGetValue(attachmentId, out references);
    }

    /// <summary>
    /// Drops the whole entry no matter how many media items still reference it, then stops tracking
    /// its sync state and listening to it; returns false if the id is absent.
    /// </summary>
    public bool RemoveAttachment(string attachmentId)
    {
        if (_references.Remove(attachmentId, out var result))
        {
            UnTrackItemStateChangeUnsafe(result.EvidenceItem.SyncSummary);
            UnRegisterEvidenceStateListener(result.EvidenceItem);
            ItemRemoved?.Invoke(this, result);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reference-counted removal: with two media items showing attachment X, the first call lowers
    /// the count from 2 to 1 and keeps the entry, the second lowers it to 0, drops the entry and
    /// raises ItemRemoved. Text items and media items without evidence are ignored.
    /// </summary>
    public void RemoveEvidenceReferences(BaseNoteItem item)
    {
        if (item.Type == NoteItemType.Text)
        {
            return;
        }

        if (item is not MediaNoteItem { EvidenceItem: not null } media)
        {
            return;
        }
        var id = media.EvidenceItem.Id;
        if (_references.TryGetValue(id, out var references))
        {
            references.Remove(media);
            if (references.Count == 0)
            {
                _references.Remove(id);
                UnTrackItemStateChangeUnsafe(references.EvidenceItem.SyncSummary);
                UnRegisterEvidenceStateListener(references.EvidenceItem);
                ItemRemoved?.Invoke(this, references);
            }
        }
    }

    /// <summary>
    /// Creates an entry with no media references, so it counts as evidence while no note item shows
    /// it yet; an id already present is left untouched.
    /// </summary>
    public void AddAttachment(IEvidenceItem evidenceItem)
    {
        if (!_references.ContainsKey(evidenceItem.Id))
        {
            var newReference =
                new NoteEvidenceItemReferences(evidenceItem);

            _references[evidenceItem.Id] = newReference;
            TrackItemStateChangeUnsafe(evidenceItem.SyncSummary);
            RegisterEvidenceStateListener(evidenceItem);
            ItemAdded?.Invoke(this, newReference);
        }
    }

    /// <summary>
    /// Only the first reference to an id creates the entry, starts tracking and listening, and
    /// raises ItemAdded; later references just join the list. An entry made earlier by
    /// AddAttachment therefore gains the item without being tracked again.
    /// </summary>
    public void AddEvidenceReferences(BaseNoteItem item)
    {
        if (item.Type == NoteItemType.Text)
        {
            return;
        }

        if (item is not MediaNoteItem { EvidenceItem: not null } media)
        {
            return;
        }

        var id = media.EvidenceItem.Id;
        if (!_references.TryGetValue(id, out var references))
        {
            references = new NoteEvidenceItemReferences(media.EvidenceItem);
            _references[id] = references;
            references.Add(media);
            TrackItemStateChangeUnsafe(media.EvidenceItem.SyncSummary);
            RegisterEvidenceStateListener(media.EvidenceItem);
            ItemAdded?.Invoke(this, references);
        }
        else
        {
            references.Add(media);
        }
    }

    /// <summary>
    /// Unsubscribes from every item before clearing, and raises no ItemRemoved for the dropped
    /// entries.
    /// </summary>
    internal void ClearUnsafe()
    {
        foreach (var reference in _references.Values)
        {
            UnRegisterEvidenceStateListener(reference.EvidenceItem);
        }

        ClearTrackedItemsUnsafe();
        _references.Clear();
    }


    internal void RunBulkUpdateWithoutChanges(Action action)
    {
        RunActionWithoutChanges(action);
    }

    /// <summary>
    /// A saved note without a list restores an empty base set.
    /// </summary>
    public void PopulateFromSaved(SavedNote savedNote)
    {
        _lastKnownServerAttachmentIds =
            savedNote.LastKnownServerAttachmentIds?.ToList() ?? [];
    }

    public List<string> ToSavedServerAttachmentIds() => _lastKnownServerAttachmentIds.ToList();

    /// <summary>
    /// Adds only ids not yet present; existing entries are not refreshed here.
    /// </summary>
    public void PopulateFromAttachments(IDictionary<string, MediaAttachment> attachments)
    {
        foreach (var (attachmentId, attachment) in attachments)
        {
            if (!_references.ContainsKey(attachmentId))
            {
                CreateAndTrackEvidenceItem(attachmentId, attachment);
            }
        }
    }

    /// <summary>
    /// Local entries with no matching server attachment keep their old properties and are only
    /// logged.
    /// </summary>
    public void UpdatePropertiesFromAttachments(IDictionary<string, MediaAttachment> attachments)
    {
        foreach (var (attachmentId, reference) in _references)
        {
            if (attachments.TryGetValue(attachmentId, out var attachment))
            {
                reference.EvidenceItem.UpdateFromAttachmentDto(attachment);
            }
            else
            {
                _logger.LogDebug("No attachment for evidence item {EvidenceItemId}", attachmentId);
            }
        }
    }

    /// <summary>
    /// Server wins: local ids missing on the server are removed, new server ids are added, all
    /// entries are refreshed, and the base set becomes the server's ids.
    /// </summary>
    public void UpdateFromServer(Core.GatewayClients.Generated.Notes.Note dto, INoteUpdateContext context)
    {
        var serverAttachments = BuildServerAttachmentDictionary(dto);
        var serverAttachmentIds = serverAttachments.Keys.ToHashSet();

        foreach (var removedAttachmentId in _references.Keys.Except(serverAttachmentIds).ToList())
        {
            RemoveAttachment(removedAttachmentId);
        }

        PopulateFromAttachments(serverAttachments);
        UpdatePropertiesFromAttachments(serverAttachments);
        _lastKnownServerAttachmentIds = serverAttachmentIds.ToList();
    }

    /// <summary>
    /// When the server set equals the base set, the server has not changed membership, so local
    /// additions and removals stay and only properties are refreshed. Otherwise, with base {A,B},
    /// local {A,C} and server {A,B,D}, the merge gives {A,C,D}: nothing is removed locally, D is
    /// created from the server DTO, C stays local and is logged as having no server attachment, and
    /// a change is recorded because {A,C,D} differs from {A,C}.
    /// </summary>
    public void MergeFromServer(Core.GatewayClients.Generated.Notes.Note dto, INoteUpdateContext context)
    {
        var serverAttachments = BuildServerAttachmentDictionary(dto);
        var serverAttachmentIds = serverAttachments.Keys.ToHashSet();
        var baseSet = _lastKnownServerAttachmentIds.ToHashSet();
        var localSet = _references.Keys.ToHashSet();
        var serverSet = serverAttachmentIds;

        if (serverSet.SetEquals(baseSet))
        {
            UpdatePropertiesFromAttachments(serverAttachments);
            return;
        }

        var mergedIds = ThreeWayMerge(baseSet, localSet, serverSet);
        _logger.LogInformation(
            "Merging attachments: base={Base}, local={Local}, server={Server}, merged={Merged}",
            string.Join(", ", baseSet), string.Join(", ", localSet),
            string.Join(", ", serverSet), string.Join(", ", mergedIds));

        foreach (var removedAttachmentId in localSet.Except(mergedIds).ToList())
        {
            RemoveAttachment(removedAttachmentId);
        }

        // Ids in the merged set but not local can only have come from the server, so each has a
        // DTO attachment to build from.
        foreach (var attachmentId in mergedIds.Except(localSet))
        {
            if (serverAttachments.TryGetValue(attachmentId, out var dtoAttachment))
            {
                CreateAndTrackEvidenceItem(attachmentId, dtoAttachment);
            }
        }

        UpdatePropertiesFromAttachments(serverAttachments);

        // A change is recorded only when the merge altered local membership.
        if (!mergedIds.SetEquals(localSet))
        {
            context.RecordChange();
        }

        // The base moves to the server's ids even when the merged set keeps local-only ids.
        _lastKnownServerAttachmentIds = serverAttachmentIds.ToList();
    }

    /// <summary>
    /// Local entries are untouched; only the base set becomes the ids that were sent, or empty if
    /// the sent note had no attachments.
    /// </summary>
    public void UpdateFromSuccessfulSend(
        Core.GatewayClients.Generated.Notes.Note sentNote,
        INoteUpdateContext context)
    {
        _lastKnownServerAttachmentIds =
            sentNote.Attachments?.Select(a => a.AttachmentId).ToList()
            ?? [];
    }

    /// <summary>
    /// Additions from either side are kept, while an id removed since the base on either side is
    /// dropped even if the other side kept it. With base {A,B}, local {A} and server {A,B,C}, the
    /// union is {A,B,C}, B is a local removal, and the result is {A,C}.
    /// </summary>
    private static HashSet<string> ThreeWayMerge(
        HashSet<string> baseSet, HashSet<string> localSet, HashSet<string> serverSet)
    {
        var localRemovals = baseSet.Except(localSet);
        var serverRemovals = baseSet.Except(serverSet);
        return localSet
            .Union(serverSet)
            .Except(localRemovals)
            .Except(serverRemovals)
            .ToHashSet();
    }

    /// <summary>
    /// A null attachment list gives an empty dictionary; repeated AttachmentId values make
    /// ToDictionary throw.
    /// </summary>
    private static Dictionary<string, MediaAttachment> BuildServerAttachmentDictionary(
        Core.GatewayClients.Generated.Notes.Note dto)
    {
        return dto.Attachments?.ToDictionary(x => x.AttachmentId) ?? [];
    }

    /// <summary>
    /// GetOrCreateItem reuses any existing evidence item for the id. The item is refreshed from the
    /// DTO and asked for a foreground thumbnail before being added with no media references.
    /// </summary>
    private void CreateAndTrackEvidenceItem(string attachmentId, MediaAttachment attachment)
    {
        var evidenceType = EvidenceTypeUtils.GetEvidenceTypeForContentType(attachment.ContentType);
        var evidenceItem = _evidenceService.GetOrCreateItem(attachmentId, evidenceType);
        evidenceItem.UpdateFromAttachmentDto(attachment);
        evidenceItem.RequestRepresentationIfSupported(
            EvidenceRepresentation.Thumbnail, DownloadPriority.UserRequested);
        AddAttachment(evidenceItem);
    }

    // Listener interface //
    private void RegisterEvidenceStateListener(IEvidenceItem evidenceItem)
    {
        evidenceItem.RegisterStateChangeListener(this);
    }

    private void UnRegisterEvidenceStateListener(IEvidenceItem evidenceItem)
    {
        evidenceItem.UnRegisterStateChangeListener(this);
    }

    /// <summary>
    /// Any metadata change on a tracked evidence item is recorded as a high-priority change on the
    /// owning note.
    /// </summary>
    public void OnMetadataChanged()
    {
        _note.EditHighPriority(static c => c.RecordChange());
    }

    // Clean up all listeners
    public override void Dispose()
    {
        foreach (var reference in _references.Values)
        {
            UnRegisterEvidenceStateListener(reference.EvidenceItem);
        }

        base.Dispose();
    }
}
