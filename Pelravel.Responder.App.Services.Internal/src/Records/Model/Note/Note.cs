/*
 * Keeps one note's content and its save, send, receive and delete states under a single lock, and
 * moves the note between device storage and the server. Every change goes through Edit,
 * UpdateStatusAndFire or Update: these take the lock, compare the statuses before and after the
 * change, refresh the sync summary, and raise the events through the update context once the lock
 * is released. Saving and sending each have two phases: under the lock the status is set to
 * in-progress and a snapshot is taken, then the saver or sender is awaited, then the result is
 * applied only if the state still matches. A send always uses the snapshot from the last
 * successful save, so a note must be saved before it can be sent. A server update is applied in
 * full, merged, or treated as a conflict by comparing body hashes with the last version known to
 * be on the server; a conflict moves the local note to a fresh server id so it is sent again as a
 * new note.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Internal.Records.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note.Saver;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note.Sender;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note.Tags;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Internal.Records.Util;
using Pelravel.Responder.App.Services.Records.Events;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.Services.Records.Model.Note.Links;
using Pelravel.Responder.App.Services.Records.Model.Note.Tags;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json;
using GatewayNoteDto = Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note;
using MediaNoteItemDto = Pelravel.Responder.Core.GatewayClients.Generated.Notes.MediaNoteItem;
using MediaAttachment = Pelravel.Responder.Core.GatewayClients.Generated.Notes.MediaAttachment;
using NoteLocation = Pelravel.Responder.Core.GatewayClients.Generated.Notes.NoteLocation;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public class Note : INoteInternal, IDisposable
{
    /// <summary>
    /// Depth of nested status updates. Only the outermost UpdateWithStatusChangesUnsafe call fires
    /// the status-changed events, so a change made inside another update is reported once, by the
    /// outer call, whose before and after snapshots include it.
    /// </summary>
    private int _editNestCount;

    private readonly ILogger<Note> _logger;

    private readonly INoteContextInternal _noteContext;

    private readonly string _clientId;

    /// <summary>
    /// Unlike _clientId, which never changes after construction, this is replaced with a fresh GUID
    /// after a conflict, so the same local note can be sent again as a new server note.
    /// </summary>
    private string _serverId;

    private readonly NoteLinks _links;

    private readonly NoteTags _tags;

    private NoteMetaData _metaData;

    private readonly NoteItemCollection _items;

    private readonly NoteEvidenceItemCollection _evidenceItems;

    private SaveStatus _saveStatus;

    private SendStatus _sendStatus;

    private DeleteStatus _deleteStatus;

    private ReceiveStatus _receiveStatus;

    private readonly NoteStatusSyncSummary _statusSyncSummary;

    private readonly NoteSyncSummary _syncSummary;

    /// <summary>
    /// Set by a successful send or an accepted server update, and cleared to null after a conflict.
    /// SaveAsync compares it with the saved snapshot's ETag to decide whether that snapshot can be
    /// sent.
    /// </summary>
    private string? _eTag;

    private string? _description;

    private DateTimeOffset? _expiryDate;

    private readonly NoteType _noteType;
    
    /// <summary>
    /// Snapshot from the last successful save that is still waiting to be sent. SendAsync sends
    /// exactly this object. It is cleared by a successful send, a conflict, a too-large result or a
    /// confirmed deletion, and a later save writes it again.
    /// </summary>
    private SavedNote? _lastSavedPendingSend;
    
    /// <summary>
    /// Body hash of the version last known to be on the server, taken from a received DTO or from
    /// the snapshot just sent. CanMergeUnsafe compares both the incoming body and the local body
    /// against it; while it is null no merge is possible.
    /// </summary>
    private string? _lastKnownServerBodyHash;

    /// <summary>
    /// Server description at the same point. MergeFromDtoUnsafe uses it to tell whether the server
    /// changed the description since the note last synchronised.
    /// </summary>
    private string? _lastKnownServerDescription;

    /// <summary>
    /// Set when a server update was merged into unsent local changes. While it is set, a Conflicted
    /// send result is ignored. A successful send or a conflict reset clears it.
    /// </summary>
    private bool _hasMergedUpdateToSend;

    /// <summary>
    /// Reported by RequiresSend as a priority send. Deletion and EditHighPriority set it, and it is
    /// cleared only when a send leaves the note at Sent.
    /// </summary>
    private bool _highPrioritySendRequested;

    /// <summary>
    /// Persisted with the note and read by IsToDo. UserToDo changes it.
    /// </summary>
    private WorkspaceState _workspaceState;

    // For creating a new Note
    public Note(ILogger<Note> logger, INoteContextInternal noteContext, NoteType noteType,
        NoteLocation creationLocation) : this(logger, noteContext, noteType)
    {
        // Both ids are new GUIDs and no server hash exists yet. The send status here is None, not
        // Sent, so a server update arriving before the first send reaches
        // CanMergeUnsafe, fails on the null hash, and is handled as a conflict.
        _serverId = Guid.NewGuid().ToString();
        _clientId = Guid.NewGuid().ToString();
        _saveStatus = SaveStatus.New;
        _sendStatus = SendStatus.New;
        _deleteStatus = DeleteStatus.Valid;
        _metaData = new NoteMetaData(this, noteContext, creationLocation);
        _statusSyncSummary.Initialise();
    }
    
    // For creating from SavedNote
    public Note(ILogger<Note> logger, INoteContextInternal noteContext, NoteType noteType, SavedNote savedNote,
        SaveStatus saveStatus) : this(logger, noteContext, noteType)
    {
        // Restores the persisted sync state. The save status comes from the caller rather than
        // from the snapshot.
        _serverId = savedNote.Note.Id;
        _clientId = savedNote.ClientId;
        _sendStatus = savedNote.SendStatus;
        _saveStatus = saveStatus;
        _expiryDate = savedNote.ExpiryDate;
        _eTag = savedNote.ETag;
        _deleteStatus = savedNote.DeleteStatus;
        _lastKnownServerBodyHash = savedNote.LastKnownServerBodyHash;
        _lastKnownServerDescription = savedNote.LastKnownServerDescription;
        _workspaceState = savedNote.WorkspaceState;

        // Only a Unsent snapshot becomes pending. ToSavedNote stores Sending as
        // Unsent, so a send cut short before the snapshot was written is started again from
        // this snapshot after a reload.
        if (_sendStatus == SendStatus.Unsent)
        {
            _lastSavedPendingSend = savedNote;
        }

        // Update is used instead of Edit, so loading neither stamps a modification, changes a
        // status nor raises status events.
        Update(c =>
        {
            UpdateFromDtoUnsafe(savedNote.Note, c);
        });
        // Links, tags and evidence get their server-side state from the snapshot after the body
        // has been rebuilt.
        _links.PopulateFromSaved(savedNote);
        _tags.PopulateFromSaved(savedNote);
        _evidenceItems.PopulateFromSaved(savedNote);
        _statusSyncSummary.Initialise();
    }

    /// <summary>
    /// Guards all mutable state, and every method named Unsafe expects it to be held. Monitor locks
    /// are re-entrant, so the locking getters and ToSavedNote also work from inside an update on
    /// the same thread.
    /// </summary>
    private readonly object _lock = new();

    /// <summary>
    /// Shared by both public constructors. The item collection takes the evidence collection, so
    /// the evidence collection must be created first.
    /// </summary>
    private Note(ILogger<Note> logger, INoteContextInternal noteContext, NoteType noteType)
    {
        _logger = logger;
        _noteContext = noteContext;
        _noteType = noteType;
        _links = new NoteLinks(this, noteContext.LoggerFactory);
        _tags = new NoteTags(this, noteContext.LoggerFactory);
        _evidenceItems = new NoteEvidenceItemCollection(this, noteContext.EvidenceService, noteContext.LoggerFactory);
        _items = new NoteItemCollection(this, _evidenceItems);
        _statusSyncSummary = new NoteStatusSyncSummary(this);
        _syncSummary = new NoteSyncSummary(this);
    }

    public event EventHandler? IsToDoChanged;
    
    /// <summary>
    /// Exposes the same monitor, so callers can hold the note's lock across several reads.
    /// </summary>
    public object Lock
    {
        get { return _lock; }
    }

    public event EventHandler? IncidentAssociationChanged;

    public event EventHandler? SaveStatusChanged;

    public event EventHandler? SyncStatusChanged;

    public event EventHandler<ServerUpdateEventArgs>? UpdatedFromServer;
    
    public event EventHandler? DeleteStatusChanged;

    public event EventHandler? ReceiveStatusChanged;

    public event EventHandler? EditingComplete;
    
    public event EventHandler? DescriptionChanged;

    public IncidentAssociation IncidentAssociation => _links.IncidentAssociation ?? IncidentAssociation.Empty;
    
    public string ServerId
    {
        get
        {
            lock (_lock)
            {
                return _serverId;
            }
        }
    }

    public string ClientId
    {
        get
        {
            lock (_lock)
            {
                return _clientId;
            }
        }
    }
    
    public string? Description
    {
        get
        {
            lock (_lock)
            {
                // Only MediaCollection notes expose the description; other types return null here.
                // ContainsText and IsEmpty still read the field directly.
                return _noteType == NoteType.MediaCollection ? _description : null;
            }
        }
    }

    public NoteType NoteType
    {
        get
        {
            lock (_lock)
            {
                return _noteType;
            }
        }
    }

    public INoteMetaData MetaData
    {
        get
        {
            lock (_lock)
            {
                return _metaData;
            }
        }
    }

    public INoteItemCollection Items
    {
        get
        {
            lock (_lock)
            {
                return _items;
            }
        }
    }

    public INoteEvidenceItemCollection EvidenceItems
    {
        get
        {
            lock (_lock)
            {
                return _evidenceItems;
            }
        }
    }

    public SaveStatus SaveStatus
    {
        get
        {
            lock (_lock)
            {
                return _saveStatus;
            }
        }
    }

    public SendStatus SendStatus
    {
        get
        {
            lock (_lock)
            {
                return _sendStatus;
            }
        }
    }

    public DeleteStatus DeleteStatus
    {
        get
        {
            lock (_lock)
            {
                return _deleteStatus;
            }
        }
    }

    public ReceiveStatus ReceiveStatus
    {
        get
        {
            lock (_lock)
            {
                return _receiveStatus;
            }
        }
    }

    public ISyncStatusSummary NoteStatusSyncSummary
    {
        get
        {
            lock (_lock)
            {
                return _statusSyncSummary;
            }
        }
    }

    public ISyncStatusAggregator NoteStatusAggregator
    {
        get
        {
            lock (_lock)
            {
                // The same _syncSummary object is exposed both as this aggregator and as
                // NoteSyncSummary.
                return _syncSummary;
            }
        }
    }

    public ISyncStatusSummary NoteSyncSummary
    {
        get
        {
            lock (_lock)
            {
                return _syncSummary;
            }
        }
    }

    /// <summary>
    /// Since &amp;&amp; binds tighter than ||, this is true when the note has no links and no
    /// workspace state, or when the workspace state itself reports to-do for the creation time. It
    /// reads state without taking the lock.
    /// </summary>
    public bool IsToDo => !Links.HasLinks && _workspaceState == WorkspaceState.Default || _workspaceState.IsToDo(MetaData.CreationTime);

    public bool IsToDoOverridable => true;

    public void OverrideToDo(bool setToDo)
    {
        // IsToDoOverridable is always true, so this guard never returns early.
        if (!IsToDoOverridable) return;
        
        Edit(context =>
        {
            // The change is recorded as a workspace-state change and not as content, so Edit asks
            // for a save but leaves the send status and modification time alone, unless something
            // else in the same update recorded a change. Setting the current value again records
            // nothing and fires no event.
            var workspaceState = setToDo ? WorkspaceState.UserToDo : WorkspaceState.UserArchive;
            if (workspaceState != _workspaceState)
            {
                _workspaceState = workspaceState;
                context.RecordWorkspaceStateChange();
                context.FireEventPostUpdate(IsToDoChanged, this);
            }
        });
    }
    
    public DateTimeOffset? ExpiryDate
    {
        get
        {
            lock (_lock)
            {
                return _expiryDate;
            }
        }
    }

    public string? ETag
    {
        get
        {
            lock (_lock)
            {
                return _eTag;
            }
        }
    }

    public INoteLinks Links => _links;

    public INoteTags Tags => _tags;

    public IIncidentRecordReference GetIncidentRecordReference(string caseNumber)
    {
        // The scope tags this lookup's log entries with the note and the case number.
        using var scope = _logger.NewScope(s => s.Note(this).CaseNumber(caseNumber), ensureTraceId: true);

        return _noteContext.IncidentRecordsService.GetReferenceByCaseNumber(caseNumber);
    }

    /// <summary>
    /// Triggers a refresh of the link states in a high priority update.  Intended to be called
    /// when a new note is constructed without link states, so the app can determine the link states without
    /// sending it up to the server.
    /// </summary>
    public void InitializeLinkStates()
    {
        // Runs through Update, so it changes no status. RequiresSend stays false until
        // _links.Initialized is true.
        Update(context =>
        {
            _links.InitializeLinkStates(context);
        });
    }
    
    public SavedNote ToSavedNote()
    {
        lock (_lock)
        {
            var sendStatus = _sendStatus == SendStatus.Sending ? SendStatus.Unsent : _sendStatus;
            
            return new SavedNote(ToDtoUnsafe(), _clientId, sendStatus, _expiryDate, ETag, _links.ToSavedLinks(), _tags.ToSavedServerTags(),
                _lastKnownServerBodyHash, _workspaceState, _deleteStatus, _evidenceItems.ToSavedServerAttachmentIds(),
                _lastKnownServerDescription);
        }
    }

    private GatewayNoteDto ToDtoUnsafe()
    {
        // Built from current state under the caller's lock. Only items whose ShouldSerialize
        // returns true are included, and evidence items whose attachment DTO is null are dropped.
        return new GatewayNoteDto
        {
            Id = _serverId,
            Description = _description,
            CreationMetadata = _metaData.ToCreationDto(),
            LastModifiedMetadata = _metaData.ToLastModifiedDto(),
            Tags = _tags.ToDtoTags(),
            CaseNumbers = _links.ToDtoCaseNumbers(),
            Items = _items.Values.OfType<BaseNoteItem>().Where(CanSerializeItem).Select(item => item.ToDto()).ToList(),
            Attachments = GetEvidenceItems().Select(x => x.ToAttachmentDto()).SelectNonNull().ToList()
        };

        bool CanSerializeItem(BaseNoteItem item) => item.ShouldSerialize();
    }
    
    public void MarkForDeletion()
    {
        UpdateStatusAndFire(() =>
        {
            // A second call does nothing, as does a call on a note that is already deleted, so the
            // modification stamp and the status change happen only once.
            if (_deleteStatus == DeleteStatus.Valid)
            {
                _highPrioritySendRequested = true;
                _deleteStatus = DeleteStatus.MarkedForDeletion;
                _metaData.RecordModification();
                _saveStatus = SaveStatus.Unsaved;
                
                // A conflicted note stays at Conflicted, so marking it for deletion does not
                // trigger a send. TryUpdateFromServer then accepts the next server version for it.
                if (_sendStatus != SendStatus.Conflicted)
                {
                    _sendStatus = SendStatus.Unsent;
                }
            }
        });
    }

    public void HandleDeletedFromServer()
    {
        // Server deletion and loss of access are handled the same way.
        UpdateStatusAndFire(DeleteOrDuplicateIfModified);
    }
    
    public void HandleServerAccessDenied()
    {
        UpdateStatusAndFire(DeleteOrDuplicateIfModified);
    }

    private void DeleteOrDuplicateIfModified()
    {
        // Example: if everything was sent (Sent), or a deletion was pending, the note
        // simply becomes DeletedServer. If local edits are unsent (say Unsent), they are
        // kept by moving the note to a new server id and sending it as a new note.
        if (SendStatus == SendStatus.Sent || DeleteStatus == DeleteStatus.MarkedForDeletion)
        {
            _deleteStatus = DeleteStatus.DeletedServer;
            _sendStatus = SendStatus.Sent; // We  do this to stop sending
            _saveStatus = SaveStatus.Unsaved;
        }
        else
        {
            UpdateServerIdAndStatusFollowingConflict();
        }
    }

    public async Task WaitUntilSavedAsync(CancellationToken cancellationToken)
    {
        // The callback is registered before the check, so a token that is already cancelled throws
        // here, and a later cancellation ends the await with a cancellation exception.
        var saveCompletionSource = new TaskCompletionSource();
        using var cancellationRegistration = cancellationToken.Register(() => saveCompletionSource.TrySetCanceled());
        cancellationToken.ThrowIfCancellationRequested();

        var requireWait = false;
        try
        {
            lock (_lock)
            {
                // The check and the subscription happen under the lock, and status changes also
                // happen under the lock, so a change to Saved cannot fall between them
                // unnoticed.
                requireWait = _saveStatus != SaveStatus.Saved;
                if (requireWait)
                {
                    SaveStatusChanged += HandleSaveStatusChanged;
                }
            }

            if (requireWait)
            {
                await saveCompletionSource.Task;
            }
        }
        finally
        {
            // Unsubscribes on success, on cancellation and on failure, so the handler does not
            // outlive the wait.
            if (requireWait) SaveStatusChanged -= HandleSaveStatusChanged;
        }

        void HandleSaveStatusChanged(object? sender, EventArgs args)
        {
            // The handler reads the current status rather than trusting the event, because
            // SaveStatusChanged also fires for other transitions such as Saving.
            if (SaveStatus == SaveStatus.Saved)
            {
                saveCompletionSource.TrySetResult();
            }
        }
    }
    
    public bool TryUpdateFromServer(GatewayNoteDto? dto, string? eTag)
    {
        // Both flags are set inside the update and read after it, once the lock is released.
        var success = false;
        var acceptServerChanges = true;
        
        UpdateStatusAndFire(c =>
        {
            // Take the server version outright when nothing local is waiting to be sent, or when a
            // conflicted note was marked for deletion, which drops that deletion.
            if (SendStatus == SendStatus.Sent || 
                (SendStatus == SendStatus.Conflicted && DeleteStatus == DeleteStatus.MarkedForDeletion))
            {
                _logger.LogInformation("Updating from server");
                UpdateFromDtoUnsafe(dto, c);
                _links.UpdateFromServer(dto, c);
                _tags.UpdateFromServer(dto, c);
                if (_noteType == NoteType.MediaCollection)
                {
                    _evidenceItems.UpdateFromServer(dto, c);
                }
                
                _eTag = eTag;
                _saveStatus = SaveStatus.Unsaved;
                _deleteStatus = DeleteStatus.Valid;
                // From now on the received version is the merge baseline.
                _lastKnownServerBodyHash = dto.GetBodyHash();
                _lastKnownServerDescription = dto.Description;
                
                success = true;
            }
            else if (CanMergeUnsafe(dto, out acceptServerChanges))
            {
                _logger.LogInformation("Merging update from server");
                _hasMergedUpdateToSend = true;
                MergeFromDtoUnsafe(dto, acceptServerChanges, c);
                _links.UpdateFromServer(dto, c);
                _tags.MergeFromServer(dto, c);
                if (_noteType == NoteType.MediaCollection)
                {
                    _evidenceItems.MergeFromServer(dto, c);
                }
                
                _eTag = eTag;
                _saveStatus = SaveStatus.Unsaved;
                _deleteStatus = DeleteStatus.Valid;
                // A merged note may differ from both sides, so it must be sent back to the server.
                _sendStatus = SendStatus.Unsent;
                _lastKnownServerBodyHash = dto.GetBodyHash();
                _lastKnownServerDescription = dto.Description;
                
                success = true;
            }
            else
            {
                // No merge is possible, so the server version is ignored and the local note is
                // moved to a new server id.
                UpdateServerIdAndStatusFollowingConflict();
            }
            
            // Any pending or failed download state ends here, whatever branch ran.
            _receiveStatus = ReceiveStatus.Received;
        });

        // Raised after the lock is released, with the flag telling listeners whether the server
        // body was used.
        if (success)
        {
            OnUpdatedFromServer(acceptServerChanges);
        }
        
        return success;
    }

    /// <summary>
    /// Example with last known hash H: a server body hashing to H is just a confirmation, so the
    /// local version is kept (true, useServerBody false). A server body H2 with an unchanged local
    /// body H means only the server moved, so the server body is taken (true, true). If both differ
    /// from H it is a conflict (false).
    /// </summary>
    private bool CanMergeUnsafe(GatewayNoteDto? serverDto, out bool useServerBody)
    {
        // We're unable to merge when information about the last known server version is lost.
        if (_lastKnownServerBodyHash is null)
        {
            _logger.LogWarning("Received update for note without last known server hash");
            useServerBody = false;
            return false;
        }

        // If our saved dto exactly matches the new server dto, we have a confirmation update
        if (IsBodyUnchangedFromLastKnownServerVersion(serverDto))
        {
            // If the software receives the same version of the note as it already has, we proceed with
            // the local version, but ignore any server changes.  This is to prevent
            // uploading local changes if we received a server user's update but then
            // we signed into a new profile.
            useServerBody = false;
            return true;
        }

        // We can only merge if we haven't updated this note
        if (IsBodyUnchangedFromLastKnownServerVersion(ToDtoUnsafe()))
        {
            useServerBody = true;
            return true;
        }

        // Give up otherwise, treating it as a conflict
        useServerBody = false;
        return false;
        
        bool IsBodyUnchangedFromLastKnownServerVersion(GatewayNoteDto? dto)
        {
            return dto.GetBodyHash().Equals(_lastKnownServerBodyHash);
        }
    }

    /// <summary>
    /// Starting again under a new id leaves nothing to merge against, so the ETag and the known
    /// server hash and description are cleared. The pending snapshot belongs to the old id, so it
    /// is dropped and a new save must happen before the next send.
    /// </summary>
    private void UpdateServerIdAndStatusFollowingConflict()
    {
        _logger.LogInformation("Handling conflict on note with server id {id}", _serverId);
        _serverId = Guid.NewGuid().ToString();
        _eTag = null;
        _lastKnownServerBodyHash = null;
        _lastKnownServerDescription = null;
        _sendStatus = SendStatus.Unsent;
        _saveStatus = SaveStatus.Unsaved;
        _lastSavedPendingSend = null;
        _hasMergedUpdateToSend = false;
    }
    
    /// <summary>
    /// This treats the dto like a replica of the body, ignoring changes to the items and evidence, which must be
    /// handled separately
    /// </summary>
    private void UpdateFromDtoUnsafe(GatewayNoteDto? dto, INoteUpdateContext context)
    {
        // Keyed by AttachmentId; ToDictionary throws if two attachments share an id.
        var dtoAttachments = dto.Attachments.ToDictionary(x => x.AttachmentId);
        // The metadata object is replaced, so creation and last-modified data come from the server
        // as they are.
        _metaData = new NoteMetaData(this, _noteContext, dto.CreationMetadata, dto.LastModifiedMetadata);
        SetDescription(context, dto.Description);
        RemoveAndReplaceItemsUnsafe(dto, dtoAttachments, context); // Note this may update attachments
        _evidenceItems.PopulateFromAttachments(dtoAttachments);
        // Evidence is populated after items are rebuilt, so it sees the dictionary as item
        // creation left it.
        _evidenceItems.UpdatePropertiesFromAttachments(dtoAttachments);
    }

    private IEnumerable<IEvidenceItem> GetEvidenceItems()
    {
        return _evidenceItems.Values.Select(x => x.EvidenceItem);
    }

    private void RemoveAndReplaceItemsUnsafe(GatewayNoteDto? dto, IDictionary<string, MediaAttachment> attachments, 
        INoteUpdateContext context)
    {
        if (_noteType == NoteType.MediaCollection)
        {
            // For MediaCollection notes, this is done by _evidenceItems.PopulateFromAttachments, which handles
            // updating it as items are removed or added to it.
            // Note, however, that it has been passed an empty list of items in the context of the Body Cam
            // note type, and so the DTO items will be not be balanced by corresponding generated items
            return;
        }
        // A lazy sequence: items are created only when UpdateFromDto enumerates it.
        var items = dto.Items?.Select(x => NoteItemHelper.CreateNoteItem(x, this, attachments, _noteContext.EvidenceService, _logger));
        _items.UpdateFromDto(items, context);
    }

    private void MergeFromDtoUnsafe(GatewayNoteDto? dto, bool useServerBody, INoteUpdateContext context)
    {
        var dtoAttachments = dto.Attachments.ToDictionary(x => x.AttachmentId);
        // Items and the evidence list are replaced only when the server body is taken. Attachment
        // properties are updated in every case.
        if (useServerBody)
        {
            RemoveAndReplaceItemsUnsafe(dto, dtoAttachments, context); // Note this may update attachments
            _evidenceItems.PopulateFromAttachments(dtoAttachments);
        }
        
        _evidenceItems.UpdatePropertiesFromAttachments(dtoAttachments);
        // Example with last known "A": a server "A" keeps the local description, say "B"; a server
        // "C" overwrites it.
        if (dto.Description != _lastKnownServerDescription)
        {
            SetDescription(context, dto.Description);
        }
    }

    public void SetDescription(string? description)
    {
        Edit(c =>
        {
            SetDescription(c, description);
        });
    }

    private void SetDescription(INoteUpdateContext context, string? description)
    {
        _description = description;
        context.FireEventPostUpdate(DescriptionChanged, this);
        // Recording a content change means that, inside Edit, the note needs a save and a send and
        // gets a new modification time.
        context.RecordChange();
    }

    public async Task<SaveResultStatus> SaveAsync(INoteSaver saver, CancellationToken cancellationToken)
    {
        using var scope = _logger.NewScope(s => s.Note(this), ensureTraceId: true);
        
        SavedNote? savedNote = null;
        
        UpdateStatusAndFire(() =>
        {
            _logger.LogInformation("Starting save");
            // The snapshot is taken under the same lock as the status change, so it matches the
            // state that is marked as being saved.
            _saveStatus = SaveStatus.Saving;
            savedNote = ToSavedNote();
        });
        
        // Awaited outside the lock, so edits can continue while the save runs.
        var resultStatus = await saver.SaveAsync(savedNote, cancellationToken);

        UpdateStatusAndFire(() =>
        {
            _logger.LogInformation("Finished save {result}", resultStatus);
            // An edit during the save has set Unsaved, so the result is for stale data; the
            // status is left for the next save.
            if (_saveStatus != SaveStatus.Saving) return;

            switch (resultStatus)
            {
                case SaveResultStatus.Saved:
                    _saveStatus = SaveStatus.Saved;
                    // If the ETag changed during the save, a send or server update finished
                    // meanwhile, and this snapshot is not made pending.
                    if (Equals(_eTag, savedNote!.ETag))
                    {
                        _lastSavedPendingSend = savedNote;
                    }
                    else
                    {
                        _logger.LogWarning("ETag mismatch, not updating last saved");
                    }
                    break;
                case SaveResultStatus.Deleted:
                    _saveStatus = SaveStatus.Saved;
                    // The saver reported the note deleted, so RequiresSave stops offering it.
                    _deleteStatus = DeleteStatus.Deleted;
                    break;
                case SaveResultStatus.Cancelled:
                    _saveStatus = SaveStatus.Unsaved;
                    break;
                case SaveResultStatus.Failed:
                    _saveStatus = SaveStatus.Error;
                    break;
            }
        });

        return resultStatus;
    }

    public async Task<SendResultStatus> SendAsync(INoteSender sender, CancellationToken cancellationToken)
    {
        using var scope = _logger.NewScope(s => s.Note(this), ensureTraceId: true);

        var sendingLatest = false;
        SavedNote? savedNote = null;
        string? serverId = null;

        UpdateStatusAndFire(() =>
        {
            _logger.LogInformation("Start send");
            _sendStatus = SendStatus.Sending;
            // Null when no saved snapshot is pending; the result is then ignored below and the
            // note goes back to Unsent.
            savedNote = _lastSavedPendingSend;
            serverId = _serverId;
            // True when the snapshot being sent is the latest state; this decides whether a
            // successful send leaves anything to send.
            sendingLatest = _saveStatus == SaveStatus.Saved;
        });

        var sendResult = await sender.SendAsync(savedNote, cancellationToken);
        var sendResultStatus = sendResult.Status;
        
        UpdateStatusAndFire(c =>
        {
            _logger.LogInformation("Finished send status={resultStatus}, newTag={resultETag}", sendResultStatus, sendResult.ETag);
            
            // A conflict during the send gave the note a new server id, so a result for the old id
            // is discarded.
            if (savedNote is null || !Equals(_serverId, serverId))
            {
                // This will be the case if the server id changed since sending occurred (the data that was pending
                // to be sent is from the old server id)
                _sendStatus = SendStatus.Unsent;
            }
            else
            {
                switch (sendResultStatus)
                {
                    case SendResultStatus.Sent:
                        _eTag = sendResult.ETag;
                        _expiryDate = sendResult.ExpiryDate;
                        // The body just sent becomes the merge baseline.
                        _lastKnownServerBodyHash = savedNote!.Note.GetBodyHash();
                        _lastKnownServerDescription = savedNote.Note.Description;
                        _lastSavedPendingSend = null;
                        _links.UpdateFromSuccessfulSend(savedNote.Note, c);
                        _tags.UpdateFromSuccessfulSend(savedNote.Note, c);
                        _evidenceItems.UpdateFromSuccessfulSend(savedNote.Note, c);
                        // Set so the new ETag, expiry and baseline get saved to the device.
                        _saveStatus = SaveStatus.Unsaved;
                        // Example: an edit made during the send marks the note unsaved, so
                        // sendingLatest was false and Unsent remains; with no edit it
                        // becomes Sent. A status changed during the send by other code
                        // is kept.
                        if (_sendStatus == SendStatus.Sending)
                        {
                            // If the latest save was sent there is nothing more to send,
                            // otherwise there are more changes yet to be submitted
                            _sendStatus = sendingLatest ? SendStatus.Sent : SendStatus.Unsent;
                        }

                        _hasMergedUpdateToSend = false;
                        break;
                    case SendResultStatus.Deleted:
                        if (savedNote!.DeleteStatus == DeleteStatus.MarkedForDeletion)
                        {
                            // We only interpret this as a successful delete if we were actually sending
                            // a deletion - if we weren't then the note probably wasn't seen by the user anyway
                            // so we'll just delete it if we're ever in conflict in the future
                            _lastSavedPendingSend = null;
                            _sendStatus = SendStatus.Sent; // We  do this to stop sending
                            _saveStatus = SaveStatus.Unsaved;
                            _deleteStatus = DeleteStatus.DeletedServer;
                        }
                        else
                        {
                            // If we weren't deleting, then we assume the user may have updated it since its
                            // been deleted and so we process it following a conflict
                            UpdateServerIdAndStatusFollowingConflict();
                        }
                        break;
                    case SendResultStatus.Missing:
                        // The send is retried on a later pass.
                        _sendStatus = SendStatus.Unsent;
                        break;
                    case SendResultStatus.Conflicted:
                        if (_hasMergedUpdateToSend)
                        {
                            // If conflict occurred on a note that was updated from server, we expected the update
                            // to resolve the conflict, so do nothing.
                            break;
                        }

                        // The pending snapshot is dropped and the note waits at Conflicted,
                        // which Edit and MarkForDeletion leave unchanged.
                        _lastSavedPendingSend = null;
                        _sendStatus = SendStatus.Conflicted;
                        break;
                    case SendResultStatus.Cancelled:
                        _sendStatus = SendStatus.Unsent;
                        break;
                    case SendResultStatus.TooLarge:
                        // If the note is too large it's unlikely to ever change so we leave it at fail
                        _lastSavedPendingSend = null;
                        if (_sendStatus == SendStatus.Sending)
                        {
                            // Example: if the latest state was too large, the note stops at
                            // TooLarge; if newer edits were saved meanwhile, Unsent
                            // allows them to be tried.
                            _sendStatus = sendingLatest ? SendStatus.TooLarge : SendStatus.Unsent;
                        }
                        _saveStatus = SaveStatus.Unsaved;
                        break;
                    case SendResultStatus.Failed:
                        // Error is reported as an error retry by RequiresSend and can be sent
                        // again.
                        if (_sendStatus == SendStatus.Sending) _sendStatus = SendStatus.Error;
                        break;
                }
            }
            
            // Clear this flag after the first send attempt on a new high priority update.  This
            // ensures updates to the note will continue to be high priority, but we don't have
            // to keep track of server vs local updates that would have to distinguish between the
            // back to back changes of server update/local dirty event.
            if (_sendStatus == SendStatus.Sent)
            {
                _highPrioritySendRequested = false;
            }
        });
        
        return sendResultStatus;
    }

    public bool RequiresSend(out bool isPrioritySend, out bool isErrorRetry)
    {
        lock (_lock)
        {
            return RequiresSendUnsafe(out isPrioritySend, out isErrorRetry);
        }
    }
    
    /// <summary>
    /// Example: a note with unsaved edits returns false, so only saved snapshots are sent. A note
    /// at Conflicted, TooLarge or Sending, a deleted one, or one whose links are not
    /// yet initialised also returns false.
    /// </summary>
    private bool RequiresSendUnsafe(out bool isPrioritySend, out bool isErrorRetry)
    {
        isPrioritySend = _highPrioritySendRequested;
        isErrorRetry = _sendStatus == SendStatus.Error;
        return _saveStatus == SaveStatus.Saved
                    && _sendStatus is SendStatus.New or SendStatus.Unsent or SendStatus.Error
                    && _deleteStatus is DeleteStatus.Valid or DeleteStatus.MarkedForDeletion
                    && _links.Initialized;
    }
    
    public bool RequiresSave()
    {
        lock (Lock)
        {
            return RequiresSaveUnsafe();
        }
    }
    
    private bool RequiresSaveUnsafe()
    {
        // A locally deleted note is never saved again, whatever its save status.
        return _saveStatus is SaveStatus.New or SaveStatus.Unsaved or SaveStatus.Error 
               && _deleteStatus != DeleteStatus.Deleted;
    }

    public bool IsDeleted()
    {
        lock (_lock)
        {
            return _deleteStatus is DeleteStatus.DeletedServer or DeleteStatus.Deleted;
        }
    }

    /// <summary>
    /// The deserialized item is both the parameter and the result of the identity factory, so it is
    /// added as it is.
    /// </summary>
    private IMediaNoteItem AddExistingPhotoItemJsonDto(string json, int index = -1)
    {
        var dto = JsonConvert.DeserializeObject<MediaNoteItemDto>(json);
        var item = NoteItemHelper.ToMediaNoteItem(dto, this, _noteContext.EvidenceService);
        return AddNoteItem(item, _ => item, ItemType.PhotoNoteItem, item.Id, index);
    }

    private IMediaNoteItem AddExistingAudioItemJsonDto(string json, int index = -1)
    {
        var dto = JsonConvert.DeserializeObject<MediaNoteItemDto>(json);
        var item = NoteItemHelper.ToMediaNoteItem(dto, this, _noteContext.EvidenceService);
        return AddNoteItem(item, _ => item, ItemType.Audio, item.Id, index);
    }

    private IMediaNoteItem AddExistingVideoItemJsonDto(string json, int index = -1)
    {
        var dto = JsonConvert.DeserializeObject<MediaNoteItemDto>(json);
        var item = NoteItemHelper.ToMediaNoteItem(dto, this, _noteContext.EvidenceService);
        return AddNoteItem(item, _ => item, ItemType.VideoNoteItem, item.Id, index);
    }

    private IMediaNoteItem AddExistingFileItemJsonDto(string json, int index = -1)
    {
        var dto = JsonConvert.DeserializeObject<MediaNoteItemDto>(json);
        var item = NoteItemHelper.ToMediaNoteItem(dto, this, _noteContext.EvidenceService);
        return AddNoteItem(item, _ => item, ItemType.File, item.Id, index);
    }

    public IMediaNoteItem? AddExistingMediaItemJsonDto(string json, EvidenceType evidenceType, int index = -1)
    {
        // File, Pdf and Unknown evidence all become file items; other types add nothing
        // and return null.
        return evidenceType switch
        {
            EvidenceType.Audio => AddExistingAudioItemJsonDto(json, index),
            EvidenceType.Photo => AddExistingPhotoItemJsonDto(json, index),
            EvidenceType.Video => AddExistingVideoItemJsonDto(json, index),
            EvidenceType.File => AddExistingFileItemJsonDto(json, index),
            EvidenceType.Pdf => AddExistingFileItemJsonDto(json, index),
            EvidenceType.Unknown => AddExistingFileItemJsonDto(json, index),
            _ => null
        };
    }

    public ITextNoteItem AddTextItem(string text, int index = -1)
    {
        // A negative index appends; otherwise the item is inserted at that position.
        return AddNoteItem(text, NewTextItem, ItemType.TextNoteItem, index:index);
    }

    public IMediaNoteItem AddPhotoItem(IEvidenceItem item, int index = -1)
    {
        return AddNoteItem(item, NewPhotoItem, ItemType.PhotoNoteItem, item.Id, index);
    }
    
    public IMediaNoteItem AddAudioItem(IEvidenceItem item, int index = -1)
    {
        return AddNoteItem(item, NewAudioItem, ItemType.Audio, item.Id, index);
    }

    public IMediaNoteItem AddVideoItem(IEvidenceItem item, int index = -1)
    {
        return AddNoteItem(item, NewVideoItem, ItemType.VideoNoteItem, item.Id, index);
    }

    public IMediaNoteItem AddFileItem(IEvidenceItem item, int index = -1)
    {
        return AddNoteItem(item, NewFileItem, ItemType.File, item.Id, index);
    }
    
    public IMediaNoteItem? AddMediaItem(IEvidenceItem? item, int index = -1)
    {
        if (item == null) return null;

        // Imported evidence always becomes a file item, whatever its type.
        if (item.IsImported) return AddFileItem(item, index);

        // Non-imported evidence of any other type adds nothing and returns null.
        return item.EvidenceType switch
        {
            EvidenceType.Photo => AddPhotoItem(item, index),
            EvidenceType.Audio => AddAudioItem(item, index),
            EvidenceType.Video => AddVideoItem(item, index),
            _ => null
        };
    }

    public void AddAttachment(IEvidenceItem item)
    {
        using var scope = _logger.NewScope(s => s.Note(this), ensureTraceId: true);
        _logger.LogStartOperation($"Adding {item.EvidenceType} evidence item to MediaCollection note");
        try
        {
            // Edit(Action) always records a change, so the note needs a save and a send after
            // this.
            Edit(() =>
            {
                _evidenceItems.AddAttachment(item);
            });
            
            _logger.LogEndOperationSuccess("Successfully added evidence item to MediaCollection note");
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to add evidence item to MediaCollection note");
            throw;
        }
    }
    
    private static ItemType ToItemType(INoteItem item)
    {
        if (item is IMediaNoteItem mediaItem)
        {
            // Media items of types other than photo, audio or video throw; any item that is not
            // media counts as text.
            return mediaItem.EvidenceItem.EvidenceType switch
            {
                EvidenceType.Photo => ItemType.PhotoNoteItem,
                EvidenceType.Audio => ItemType.Audio,
                EvidenceType.Video => ItemType.VideoNoteItem,
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        return ItemType.TextNoteItem;
    }

    private TextNoteItem NewTextItem(string text) => new(this, text);
    
    private MediaNoteItem NewPhotoItem(IEvidenceItem evidence) => new(this, evidence);

    private MediaNoteItem NewAudioItem(IEvidenceItem evidence) => new(this, evidence);

    private MediaNoteItem NewVideoItem(IEvidenceItem evidence) => new(this, evidence);

    private MediaNoteItem NewFileItem(IEvidenceItem evidence) => new(this, evidence);

    private TItem AddNoteItem<TItem, TParam>(TParam param, Func<TParam, TItem> noteItemSource, 
        ItemType itemType, string? id = null, int index = -1) where TItem : BaseNoteItem
    {
        using var scope = _logger.NewScope(s => s.AddNoteItem(this, itemType, id), ensureTraceId: true);
        _logger.LogStartOperation($"Adding {itemType} to note");
        try
        {
            // The item is built by the factory inside the edit, so it is created and added under
            // the lock. The change is always recorded.
            var returnValue = Edit(() => AddNoteItemUnsafe(noteItemSource(param), index));
            _logger.LogEndOperationSuccess($"Successfully added {itemType} to note");
            return returnValue;
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, $"Failed to add {itemType} to note");
            throw;
        }
    }

    private TItem AddNoteItemUnsafe<TItem>(TItem item, int index = -1) where TItem : BaseNoteItem
    {
        if (index >= 0)
        {
            _items.Insert(index, item);
        }
        else
        {
            _items.Add(item);
        }
        
        return item;
    }

    public void RemoveItem(INoteItem noteItem)
    {
        using var scope = _logger.NewScope(s => s.RemoveNoteItem(this, noteItem), ensureTraceId: true);
        _logger.LogStartOperation($"Removing item from note");
        try
        {
            Edit(() =>
            {
                RemoveItemUnsafe(noteItem);
            });

            _logger.LogEndOperationSuccess($"Successfully removed item from note");
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, $"Failed to remove item from note");
            throw;
        }
    }

    private void RemoveItemUnsafe(INoteItem noteItem)
    {
        // Items that are not BaseNoteItem are ignored without error. Edit still records a change
        // even if nothing was removed.
        if (noteItem is BaseNoteItem baseNoteItem)
        {
            // Remove usually be called after iterating over the items, and only after
            // an enumeration terminates does the dataModelCollection release its readlock, so
            // we have to do the index check here
            if (_items.Contains(baseNoteItem))
            {
                _items.Remove(baseNoteItem);
            }
        }
    }

    public bool ContainsText(string searchText)
    {
        lock (_lock)
        {
            // Matches with string.Contains, which is ordinal and case-sensitive. The description
            // field is searched for every note type.
            return _items.Values.OfType<TextNoteItem>().Any(x => x.ContainsText(searchText)) ||
                   _description?.Contains(searchText) == true; 
        }
    }

    /// <summary>
    /// For an edit that should trigger a prorirty send.  If other changes are made within the update,
    /// then the high prority flag will still be set to true.
    /// </summary>
    public void EditHighPriority(Action<INoteUpdateContext> update)
    {
        Edit(c =>
        {
            update(c);

            // The priority flag is set only if something actually changed. Later ordinary edits
            // leave it set until a send completes.
            if (c.IsPendingLinksChanged || c.HasChanges)
            {
                _highPrioritySendRequested = true;
            }
        });
    }

    public void Edit(Action update)
    {
        Edit(c =>
        {
            // A change is recorded even if the action made none, so every such edit marks the note
            // for saving and sending.
            update();
            c.RecordChange();
        });
    }
    
    public void Edit(Action<INoteUpdateContext> update)
    {
        UpdateStatusAndFire(c =>
        {
            update(c);
            // Link or workspace changes need only a save; content changes also need a send and a
            // new modification time, unless the note is at Conflicted.
            if (c.IsPendingLinksChanged || c.IsWorkspaceStateChanged || c.HasChanges)
            {
                _saveStatus = SaveStatus.Unsaved;
            }

            if (c.HasChanges)
            {
                _metaData.RecordModification();
                if (_sendStatus != SendStatus.Conflicted)
                {
                    _sendStatus = SendStatus.Unsent;
                }
            }
        });
    }

    public T Edit<T>(Func<T> update)
    {
        return Edit(context =>
        {
            // The change is recorded before the update runs, so it counts even if the function
            // returns early.
            context.RecordChange();
            return update();
        });
    }
    
    private T Edit<T>(Func<INoteUpdateContext, T> update)
    {
        var result = default(T);
        Edit(c =>
        {
            result = update(c);
        });
        // The result is always assigned inside Edit, so the default value is never returned.
        return result!;
    }

    private void UpdateStatusAndFire(Action update)
    {
        UpdateStatusAndFire(_ =>
        {
            update();
        });
    }
    
    private void UpdateStatusAndFire(Action<INoteUpdateContext> update)
    {
        Update(context =>
        {
            UpdateWithStatusChangesUnsafe(context, update);
        });
    }
    
    private void Update(Action<INoteUpdateContext> update)
    {
        // A fresh context for each update collects events and actions, which run after the lock is
        // released so handlers never run inside it.
        var context = new NoteUpdateContext();
        lock (Lock)
        {
            update(context);
        }
        
        // In a nested update this runs while the outer update still holds the lock.
        context.RunPostUpdateActions();
    }
    
    private void UpdateWithStatusChangesUnsafe(INoteUpdateContext context, Action<INoteUpdateContext> update)
    {
        _editNestCount++;
        
        _logger.LogInformation(
            "Updating note status: eTag={eTag}, statuses: {saveStatus}, {syncStatus}, {receiveStatus}, {deleteStatus}, " +
            "highPrioritySendRequested:{highPrioritySendRequested}", 
            _eTag, _saveStatus, _sendStatus, _receiveStatus, _deleteStatus, _highPrioritySendRequested);
        // Statuses before the update; comparing them afterwards decides which events fire.
        var oldSaveStatus = _saveStatus;
        var oldSendStatus = _sendStatus;
        var oldReceiveStatus = _receiveStatus;
        var oldDeleteStatus = _deleteStatus;
        
        update(context);

        var deleteUpdated = !Equals(oldDeleteStatus, _deleteStatus);
        var saveUpdated = !Equals(oldSaveStatus, _saveStatus);
        var syncUpdated = !Equals(oldSendStatus, _sendStatus);
        var receiveUpdated = !Equals(oldReceiveStatus, _receiveStatus);
        // The status summary depends only on the send and receive statuses, so it is refreshed
        // only when one of them changed.
        if (syncUpdated || receiveUpdated)
        {
            _statusSyncSummary.RefreshStatus(context);
        }
        
        _logger.LogInformation(
            "Updated note status: eTag={eTag}, statuses: {saveStatus}, {syncStatus}, {receiveStatus}, {deleteStatus}, " +
            "highPrioritySendRequested:{highPrioritySendRequested}", 
            _eTag, _saveStatus, _sendStatus, _receiveStatus, _deleteStatus, _highPrioritySendRequested);
        
        _editNestCount--;
        // Example: Edit inside another status update raises the count to 2. The inner call fires
        // nothing, and the outer call, back at 0, reports every status that changed.
        if (_editNestCount == 0) FireChanges(context, deleteUpdated, saveUpdated, syncUpdated, receiveUpdated);
    }

    private void FireChanges(IUpdateContext context, 
        bool deleteUpdated, bool saveUpdated, bool syncUpdated, bool receiveUpdated)
    {
        // The events are queued on the context in this order: delete, save, sync, receive.
        FireChange(DeleteStatusChanged, deleteUpdated);
        FireChange(SaveStatusChanged, saveUpdated);
        FireChange(SyncStatusChanged, syncUpdated);
        FireChange(ReceiveStatusChanged, receiveUpdated);
        return;

        void FireChange(EventHandler? handler, bool shouldFireEvent)
        {
            if (shouldFireEvent)
            {
                context.FireEventPostUpdate(handler, this);
            }
        }
    }

    public void StopEditing()
    { 
        // A note with no content, links, tags or description is deleted instead of kept.
        if (IsEmpty())
        {
            MarkForDeletion();
        }
        else
        { 
            // Raised on the calling thread without taking the lock.
            EditingComplete?.Invoke(this, EventArgs.Empty);
        }
    }

    private bool IsEmpty()
    {
        lock (_lock)
        {
            // _items.Count and _evidenceItems.EvidenceCount are counted separately because MediaCollection
            // notes keep their media in the evidence collection.
            return _items.Count == 0 && _evidenceItems.EvidenceCount == 0 && !_links.HasLinks && _tags.Values.Count == 0
                && string.IsNullOrWhiteSpace(_description);
        }
    }

    public void PendingUpdate()
    {
        UpdateStatusAndFire(() =>
        {
            _receiveStatus = ReceiveStatus.Receiving;
        });
    }

    public void ErrorDownloadingUpdate()
    {
        UpdateStatusAndFire(() =>
        {
            // Only a pending receive turns into an error; a receive already finished by
            // TryUpdateFromServer, which resets to None, stays as it is.
            if (_receiveStatus == ReceiveStatus.Receiving)
            {
                _receiveStatus = ReceiveStatus.Error;
            }
        });
    }

    public void OnDeleted()
    {
        // Removal of items is handled in the application layer (NoteViewModel). The internal Note records would
        // call this method with another ui action (e.g. select a different Note in the Notes view). The thread-safe
        // collection may already be disposed, so we want to avoid any unintended dispose collision.
        Update(_ =>
        {
            // Runs through Update, so no status or modification changes.
            _items?.RemoveAllUnsafe();
        });
    }

    public void RaiseIncidentAssociationChanged()
    {
        // Raised synchronously on the calling thread, outside the lock.
        IncidentAssociationChanged?.Invoke(this, EventArgs.Empty);
    }
    
    private void OnUpdatedFromServer(bool useServerBody)
    {
        var serverUpdateEventArgs = new ServerUpdateEventArgs(useServerBody);
        UpdatedFromServer?.Invoke(this, serverUpdateEventArgs);
    }
    
    public void RemoveMediaItemsWithAttachmentId(string attachmentId)
    {
        // Whether this counts as a content change depends on what the item collection records on
        // the context.
        Edit(c =>
        {
            _items.RemoveMediaItemsWithAttachmentId(attachmentId, c);
        });
    }
    
    public void Dispose()
    {
        // Held under the lock so no update runs while the child objects are disposed.
        lock (_lock)
        {
            _syncSummary.Dispose();
            _statusSyncSummary.Dispose();
            _items.Dispose();
            _evidenceItems.Dispose();
            _links.Dispose();
        }
    }
}
