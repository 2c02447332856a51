/*
 * Keeps one note's content (metadata, items, links, tags) together with its save, send, delete and
 * receive states, and moves it through a cycle of saving locally and then sending to the server.
 * Every change goes through Update, which runs it under one lock and then runs the context's
 * queued post-update actions after the lock is released. UpdateStatusAndFire compares the status
 * fields before and after a change and queues change events only when the outermost nested update
 * finishes. SaveAsync takes a SavedNote snapshot, and a later SendAsync sends that snapshot.
 * Server copies passed to TryUpdateFromServer either overwrite the note, merge into it by body
 * hash, or make it split off under a new server id.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Core.Media;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Media.Syncing.Metadata;
using Pelravel.Responder.Infrastructure.ApplicationInfo;
using Pelravel.Responder.Infrastructure.Comms.Monitoring;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Events;
using Pelravel.Responder.Records.Services.Internal.Logging;
using Pelravel.Responder.Records.Services.Internal.Model.Note.Links;
using Pelravel.Responder.Records.Services.Internal.Model.Note.Saver;
using Pelravel.Responder.Records.Services.Internal.Model.Note.Sender;
using Pelravel.Responder.Records.Services.Internal.Model.Note.Settings;
using Pelravel.Responder.Records.Services.Internal.Model.Note.Tags;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Internal.Util;
using Pelravel.Responder.Records.Services.Internal.Workers.Media;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.Services.Model.Note.Links;
using Pelravel.Responder.Records.Services.Model.Note.Settings;
using Pelravel.Responder.Records.Services.Model.Note.Tags;
using Pelravel.Responder.Records.Services.Model.Note.Tags.Suggestion;
using Pelravel.Responder.Records.Services.Util;
using Newtonsoft.Json;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Records.Services.Internal.Logging;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    /// <summary>
    /// Properties read state under _lock; methods ending in Unsafe expect the caller to hold that
    /// lock already, usually by running inside Update.
    /// </summary>
    public class Note : INoteInternal
    {
        #region Reentrancy fields

        /// <summary>
        /// The one monitor that guards every mutable field below. Monitor locks are reentrant, so
        /// an Unsafe method may call a locking property on the same thread.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Depth of nested UpdateStatusAndFire calls on the thread holding the lock. Status events
        /// are queued only when it drops back to 0, so a nested edit does not fire events twice.
        /// </summary>
        private int _editNestCount;

        #endregion

        #region Fields

        private readonly ILogger<INote> _logger;
        private readonly INoteContextInternal _noteContext;

        private readonly string _clientId;
        /// <summary>
        /// Replaced with a new GUID by UpdateServerIdAndStatusFollowingConflict; _clientId never
        /// changes after construction.
        /// </summary>
        private string? _serverId;
        
        private readonly NoteLinks _links;
        private readonly INoteTagsInternal _tags;
        private NoteMetaData _metaData;
        private NoteItemCollection _items;

        private SaveStatus _saveStatus;
        private SendStatus _sendStatus;
        private DeleteStatus _deleteStatus;
        private ReceiveStatus _receiveStatus;

        private readonly NoteStatusSyncSummary _statusSyncSummary;
        private readonly NoteSyncSummary _syncSummary;

        /// <summary>
        /// Set from a successful send or an accepted server update, and cleared by conflict
        /// handling. SaveAsync compares it with the snapshot's ETag to decide whether the snapshot
        /// can be sent.
        /// </summary>
        private string? _eTag;
        private DateTimeOffset? _expiryDate;
        /// <summary>
        /// Snapshot that SendAsync sends. It is set only after a save whose ETag still matches, or
        /// on load while NotSent, and it is dropped once a send is sent, deleted, conflicted or too
        /// large.
        /// </summary>
        private SavedNote? _lastSavedPendingSend;
        /// <summary>
        /// Body hash of the last version known to be on the server. CanMergeUnsafe compares against
        /// it, and it is null after a conflict, so no merge is possible until a send succeeds.
        /// </summary>
        private string? _lastKnownServerBodyHash;
        /// <summary>
        /// True after a server update has been merged but not yet sent back; while true, SendAsync
        /// ignores a Conflicted reply.
        /// </summary>
        private bool _hasMergedUpdateToSend;
        /// <summary>
        /// Reported by RequiresSend as a priority send. Deletion and high-priority edits set it,
        /// and it is cleared once the send status becomes Sent.
        /// </summary>
        private bool _highPrioritySendRequested;
        private WorkspaceState _workspaceState;

        #endregion

        #region Accessors

        /// <summary>
        /// Raised after the lock is released, and only when OverrideToDo actually changes the
        /// workspace state.
        /// </summary>
        public event EventHandler? IsToDoChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new note, with freshly generated IDs
        /// </summary>
        public Note(
            ILogger<INote> logger,
            INoteContextInternal noteContext,
            NoteLocation? creationLocation = null) : this(logger, noteContext)
        {
            // Both ids are fresh GUIDs, so a new note already has the id it will be created under
            // on the server. _workspaceState and _receiveStatus keep their default values.
            _serverId = Guid.NewGuid().ToString();
            _clientId = Guid.NewGuid().ToString();
            _saveStatus = SaveStatus.New;
            _sendStatus = SendStatus.New;
            _deleteStatus = DeleteStatus.NotDeleted;
            _metaData = new NoteMetaData(this, noteContext, creationLocation);
            _statusSyncSummary.Initialise();
        }

        /// <summary>
        /// Constructs a note based off a saved version of it
        /// </summary>
        public Note(
            ILogger<INote> logger,
            INoteContextInternal noteContext,
            SavedNote savedNote,
            SaveStatus saveStatus) : this(logger, noteContext)
        {
            // Uses the id stored in the saved DTO; the save status comes from the caller rather
            // than from the SavedNote.
            _serverId = savedNote.Note.Id;
            _clientId = savedNote.ClientId;

            _sendStatus = savedNote.SendStatus;
            _saveStatus = saveStatus;
            _expiryDate = savedNote.ExpiryDate;
            _eTag = savedNote.ETag;
            _deleteStatus = savedNote.DeleteStatus;
            _lastKnownServerBodyHash = savedNote.LastKnownServerBodyHash;
            _workspaceState = savedNote.WorkspaceState;
            
            // The snapshot is kept as the pending send only while NotSent. ToSavedNote stores
            // Sending as NotSent, so a note saved mid-send can be sent again after reload without
            // saving first.
            if (_sendStatus == SendStatus.NotSent) _lastSavedPendingSend = savedNote;

            // Plain Update, not UpdateStatusAndFire: it rebuilds metadata and items without status
            // tracking or change events. Any post-update actions queued on the context still run
            // after the lock.
            Update(c =>
            {
                UpdateFromDtoUnsafe(savedNote.Note, c);
            });

            _links.PopulateFromSaved(savedNote);
            _tags.PopulateFromSaved(savedNote);
            // Runs last, once every status, link and tag has been restored.
            _statusSyncSummary.Initialise();
        }

        /// <summary>
        /// Shared by both public constructors. It builds the collaborators, each given this note;
        /// the ids, statuses and _metaData are then set by the calling constructor.
        /// </summary>
        private Note( 
            ILogger<INote> logger,
            INoteContextInternal noteContext)
        {
            _logger = logger;
            _noteContext = noteContext;

            _links = new NoteLinks(this, noteContext.LoggerFactory);
            _tags = new NoteTags(this, noteContext.LoggerFactory);
            _items = new NoteItemCollection(this);

            _statusSyncSummary = new NoteStatusSyncSummary(this);
            _syncSummary = new NoteSyncSummary(this);
        }

        #endregion

        #region Properties

        public object Lock => _lock;

        public string? ServerId { get { lock (_lock) { return _serverId; } } }

        public string? ClientId { get { lock (_lock) { return _clientId; } } }

        public INoteMetaData MetaData { get { lock (_lock) { return _metaData; } } }

        public Pelravel.Responder.Records.Services.Model.Note.Items.INoteItemCollection Items { get { lock (_lock) { return _items; } } }

        public SaveStatus SaveStatus { get { lock (_lock) { return _saveStatus; } } }

        public SendStatus SendStatus { get { lock (_lock) { return _sendStatus; } } }

        public DeleteStatus DeleteStatus { get { lock (_lock) { return _deleteStatus; } } }

        public ReceiveStatus ReceiveStatus { get { lock (_lock) { return _receiveStatus; } } }

        public ISyncStatusSummary NoteStatusSyncSummary { get { lock (_lock) { return _statusSyncSummary; } } }

        public ISyncStatusAggregator NoteStatusAggregator { get { lock (_lock) { return _syncSummary; } } }

        public ISyncStatusSummary NoteSyncSummary { get { lock (_lock) { return _syncSummary; } } }

        /// <summary>
        /// The workspace state decides, given the creation time from the metadata.
        /// </summary>
        public bool IsToDo => _workspaceState.IsToDo(MetaData.CreationTime);
        public bool IsToDoOverridable => true;

        /// <summary>
        /// Runs as an Edit, so the note is marked NotSaved when the context reports a
        /// workspace-state change. Calling it again with the same value changes nothing and raises
        /// no event.
        /// </summary>
        public void OverrideToDo(bool setToDo)
        {
            if (IsToDoOverridable)
            {
                Edit(context =>
                {
                    var newState = setToDo ? WorkspaceState.OverrideToDo : WorkspaceState.OverrideNotToDo;
                    if (newState != _workspaceState)
                    {
                        _workspaceState = newState;
                        context.RecordWorkspaceStateChange();
                        // Queued on the context so handlers run from RunPostUpdateActions after
                        // Update releases the lock, not while it is held.
                        context.FireEventPostUpdate(IsToDoChanged, this);
                    }
                });
            }
        }

        public DateTimeOffset? ExpiryDate { get { lock (_lock) { return _expiryDate; } } }

        public string? ETag { get { lock (_lock) { return _eTag; } } }

        #endregion

        #region Links

        public INoteLinks Links => _links;

        public INoteTags Tags => _tags;

        /// <summary>
        /// Only wraps the lookup in a logging scope; it reads no note state and takes no lock.
        /// </summary>
        public IIncidentRecordReference GetIncidentRecordReference(string caseNumber)
        {
            using (_logger.NewScope(s => s.Note(this).CaseNumber(caseNumber)))
            {
                return _noteContext.IncidentRecordsService.GetReferenceByCaseNumber(caseNumber);
            }
        }

        /// <summary>
        /// No status tracking. RequiresSendUnsafe refuses to send until _links reports Initialized,
        /// so this must run before a note can be sent.
        /// </summary>
        public void InitializeLinkStates()
        {
            Update(
                context =>
                {
                    _links.InitializeLinkStates(context);
                });
        }

        #endregion

        #region Sync

        /// <summary>
        /// Also called from inside SaveAsync's update; this works because the lock is reentrant.
        /// </summary>
        public SavedNote ToSavedNote()
        {
            lock (_lock)
            {
                // Storing Sending as NotSent means a reloaded snapshot is treated as still needing
                // a send rather than being stuck as in flight. Example: saved during a send,
                // reloaded as NotSent, restored as the pending send.
                var statusToSave = _sendStatus == SendStatus.Sending ? SendStatus.NotSent : _sendStatus;

                return new SavedNote(
                    ToDtoUnsafe(),
                    _clientId,
                    statusToSave,
                    _expiryDate,
                    ETag,
                    _links.ToSavedLinks(),
                    _tags.ToSavedServerTags(),
                    _lastKnownServerBodyHash,
                    _workspaceState,
                    _deleteStatus);
            }
        }

        /// <summary>
        /// The caller must hold the lock. Items that report ShouldSerialize false are left out, and
        /// attachments come from the distinct evidence items, with null DTOs removed by
        /// SelectNonNull.
        /// </summary>
        private Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note ToDtoUnsafe()
        {
            bool CanSerializeItem(BaseNoteItem item) => item.ShouldSerialize();

            return new Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note
            {
                Id = _serverId,
                CreationMetadata = _metaData.ToCreationDto(),
                LastModifiedMetadata = _metaData.ToLastModifiedDto(),
                Tags = _tags.ToDtoTags(),
                CaseNumbers = _links.ToDtoCaseNumbers(),
                Items = _items.Values
                    .OfType<BaseNoteItem>()
                    .Where(CanSerializeItem)
                    .Select(item => item.ToDto())
                    .ToList(),
                Attachments = GetEvidenceItems()
                    .Select(x => x.ToAttachmentDto())
                    .SelectNonNull()
                    .ToList()
            };
        }

        /// <summary>
        /// Acts only when the note is NotDeleted, so a second call does nothing. It marks the note
        /// NotSaved and NotSent so the deletion is saved and then sent, with priority, as a normal
        /// update. Conflicted is kept so the conflict still has to be resolved.
        /// </summary>
        public void MarkForDeletion()
        {
            UpdateStatusAndFire(() =>
            {
                if (_deleteStatus == DeleteStatus.NotDeleted)
                {
                    _highPrioritySendRequested = true;
                    _deleteStatus = DeleteStatus.DeletedLocally;
                    _metaData.RecordModification();
                    _saveStatus = SaveStatus.NotSaved;
                    if (_sendStatus != SendStatus.Conflicted) _sendStatus = SendStatus.NotSent;
                }
            });
        }

        /// <summary>
        /// The server deletion is accepted when nothing local is waiting to go out (Sent) or when
        /// the note was deleted locally anyway. Otherwise local changes would be lost, so the note
        /// splits off under a new server id and is sent again as a new note.
        /// </summary>
        public void DeletedFromServer()
        {
            UpdateStatusAndFire(() =>
            {
                if (SendStatus == SendStatus.Sent || DeleteStatus == DeleteStatus.DeletedLocally)
                {
                    _deleteStatus = DeleteStatus.DeletedOnServer;
                    _sendStatus = SendStatus.Sent;
                    _saveStatus = SaveStatus.NotSaved;
                }
                else
                {
                    UpdateServerIdAndStatusFollowingConflict();
                }
            });
        }

        /// <summary>
        /// The subscription happens under the same lock that guards status changes. A save that
        /// finishes before the check is seen as Saved, and one that finishes after it raises
        /// SaveStatusChanged from post-update actions, so neither can be missed.
        /// </summary>
        public async Task WaitUntilSavedAsync(CancellationToken cancellationToken)
        {
            var saveCompletionSource = new TaskCompletionSource<object?>();
            // Registering before ThrowIfCancellationRequested means an already-cancelled token
            // cancels the source at once, and the method then throws before waiting.
            using var registration = cancellationToken.Register(() => saveCompletionSource.TrySetCanceled());
            cancellationToken.ThrowIfCancellationRequested();

            var requireWait = false;

            try
            {
                lock (_lock)
                {
                    requireWait = _saveStatus != SaveStatus.Saved;
                    if (requireWait)
                    {
                        SaveStatusChanged += SaveForSendCompletedHandler;
                    }
                }

                if (requireWait)
                {
                    // A cancelled token makes this await throw; the finally block still
                    // unsubscribes the handler.
                    await saveCompletionSource.Task;
                }
            }
            finally
            {
                if (requireWait)
                {
                    SaveStatusChanged -= SaveForSendCompletedHandler;
                }
            }

            void SaveForSendCompletedHandler(object? s, EventArgs args)
            {
                // SaveStatusChanged fires on every save status change, including Saving and
                // Failed, so the handler checks for Saved before completing.
                if (SaveStatus == SaveStatus.Saved) saveCompletionSource.TrySetResult(null);
            }
        }

        /// <summary>
        /// Returns true when the server copy was applied or merged. In either case
        /// UpdatedFromServer is raised after the lock and post-update actions; a conflict returns
        /// false after splitting off. ReceiveStatus becomes Received on every path.
        /// </summary>
        public bool TryUpdateFromServer(Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note dto, string eTag)
        {
            var success = false;
            // Stays true on the overwrite path because CanMergeUnsafe is never reached there, so
            // handlers are told the body was replaced.
            var useServerBody = true;
            UpdateStatusAndFire(
                c =>
                {
                    // && binds tighter than ||, so this reads Sent || (Conflicted &&
                    // DeletedLocally). A conflicted local deletion is dropped in favour of the
                    // server copy, which also restores the note as NotDeleted.
                    if (SendStatus == SendStatus.Sent || SendStatus == SendStatus.Conflicted && DeleteStatus == DeleteStatus.DeletedLocally)
                    {
                        _logger.LogInformation("Updating from server");
                        UpdateFromDtoUnsafe(dto, c);
                        _links.UpdateFromServer(dto, c);
                        _tags.UpdateFromServer(dto, c);
                        _eTag = eTag;
                        _saveStatus = SaveStatus.NotSaved;
                        _deleteStatus = DeleteStatus.NotDeleted;

                        _lastKnownServerBodyHash = dto.GetBodyHash();
                        success = true;
                    }
                    else if (CanMergeUnsafe(dto, out useServerBody))
                    {
                        _logger.LogInformation("Merging update from server");
                        _hasMergedUpdateToSend = true;
                        MergeFromDtoUnsafe(dto, useServerBody, c);
                        _links.UpdateFromServer(dto, c);
                        _tags.MergeFromServer(dto, c);
                        _eTag = eTag;
                        _saveStatus = SaveStatus.NotSaved;
                        _deleteStatus = DeleteStatus.NotDeleted;
                        // Merged content differs from the server copy, so it goes back as NotSent
                        // and needs another save and send.
                        _sendStatus = SendStatus.NotSent;

                        _lastKnownServerBodyHash = dto.GetBodyHash();
                        success = true;
                    }
                    else
                    {
                        UpdateServerIdAndStatusFollowingConflict();
                    }

                    _receiveStatus = ReceiveStatus.Received;
                });

            if (success)
            {
                OnUpdatedFromServer(useServerBody);
            }

            return success;
        }
        /// <summary>
        /// A three-way check against the last known server body hash. If the server body is
        /// unchanged, the local body is kept; if the local body is unchanged, the server body is
        /// taken. If both changed, or no hash is known, the method returns false. Example: stored
        /// hash H, a server DTO with hash H but new tags gives true with useServerBody false.
        /// </summary>
        private bool CanMergeUnsafe(Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note serverDto, out bool useServerBody)
        {
            bool IsBodyUnchangedFromLastKnownServerVersion(Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note dto) =>
                dto.GetBodyHash().Equals(_lastKnownServerBodyHash);

            if (_lastKnownServerBodyHash == null)
            {
                _logger.LogWarning("Received update for note without last known server hash");
                useServerBody = false;
                return false;
            }

            if (IsBodyUnchangedFromLastKnownServerVersion(serverDto))
            {
                useServerBody = false;
                return true;
            }

            if (IsBodyUnchangedFromLastKnownServerVersion(ToDtoUnsafe()))
            {
                useServerBody = true;
                return true;
            }

            useServerBody = false;
            return false;
        }

        /// <summary>
        /// Keeps the local content but detaches it from the server record. The new GUID makes the
        /// next send create a new server note, and clearing the ETag and hash blocks merges.
        /// Dropping the snapshot and marking NotSaved forces a fresh save before RequiresSend
        /// allows sending.
        /// </summary>
        private void UpdateServerIdAndStatusFollowingConflict()
        {
            _logger.LogInformation(@"Handling conflict on note with server id {id}", _serverId);
            _serverId = Guid.NewGuid().ToString();
            _eTag = null;
            _lastKnownServerBodyHash = null;
            _sendStatus = SendStatus.NotSent;
            _saveStatus = SaveStatus.NotSaved;
            _lastSavedPendingSend = null;
            _hasMergedUpdateToSend = false;
        }

        /// <summary>
        /// ToDictionary throws if two attachments share an AttachmentId. Items are replaced before
        /// evidence is updated so evidence behind newly created items also gets its attachment
        /// data.
        /// </summary>
        private void UpdateFromDtoUnsafe(Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note dto, INoteUpdateContext context)
        {
            var attachments = dto.Attachments.ToDictionary(x => x.AttachmentId);
            _metaData = new NoteMetaData(this, _noteContext, dto.CreationMetadata, dto.LastModifiedMetadata);
            RemoveAndReplaceItemsUnsafe(dto, attachments, context);
            UpdateEvidenceItemsUnsafe(attachments);
        }

        private void UpdateEvidenceItemsUnsafe(IDictionary<string, MediaAttachment> attachments)
        {
            foreach (var e in GetEvidenceItems())
            {
                if (attachments.TryGetValue(e.Id, out var item))
                {
                    e.UpdateFromAttachmentDto(item);
                }
                else
                {
                    _logger.LogInformation("No attachment for evidence item {evidenceItemId}", e.Id);
                }
            }
        }

        /// <summary>
        /// Distinct means evidence shared by several media items is updated and attached once.
        /// </summary>
        private IEnumerable<IEvidenceItem> GetEvidenceItems()
        {
            return _items.Media.Select(x => x.EvidenceItem).Distinct();
        }

        private void RemoveAndReplaceItemsUnsafe(
            Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note dto,
            IDictionary<string, MediaAttachment> attachments,
            INoteUpdateContext context)
        {
            // When the DTO has no items, null is passed on to UpdateFromDto.
            var noteItems = dto.Items?.Select(x => NoteItemHelper.CreateNoteItem(
                x,
                this,
                attachments,
                _noteContext.EvidenceService,
                _logger));
            _items.UpdateFromDto(noteItems, context);
        }

        /// <summary>
        /// Unlike UpdateFromDtoUnsafe, the metadata is not replaced here. Items are replaced only
        /// when the server body wins, while evidence is always refreshed from the server
        /// attachments.
        /// </summary>
        private void MergeFromDtoUnsafe(Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note dto, bool useServerBody, INoteUpdateContext context)
        {
            var attachments = dto.Attachments.ToDictionary(x => x.AttachmentId);
            if (useServerBody)
            {
                RemoveAndReplaceItemsUnsafe(dto, attachments, context);
            }

            UpdateEvidenceItemsUnsafe(attachments);
        }

        /// <summary>
        /// The snapshot is taken under the lock as Saving, and the saver is awaited without the
        /// lock. The result is applied only if the status is still Saving: an edit during the save
        /// sets NotSaved, the result is ignored, and the newer content is saved again.
        /// </summary>
        public async Task<SaveResultStatus> SaveAsync(INoteSaver saver, CancellationToken cancellationToken)
        {
            using var _ = _logger.NewScope(scope => scope.Note(this));
            SavedNote? savedNote = null;

            UpdateStatusAndFire(() =>
            {
                _logger.LogInformation("Starting save");
                _saveStatus = SaveStatus.Saving;
                savedNote = ToSavedNote();
            });

            var resultStatus = await saver.SaveAsync(savedNote, cancellationToken);

            UpdateStatusAndFire(() =>
            {
                _logger.LogInformation("Finished save {result}", resultStatus);
                if (_saveStatus == SaveStatus.Saving)
                {
                    switch (resultStatus)
                    {
                        case SaveResultStatus.Saved:
                            _saveStatus = SaveStatus.Saved;
                            // If a send or server update changed _eTag during the save, the
                            // snapshot no longer matches the server's version, so it is not kept
                            // as the pending send.
                            if (Equals(_eTag, savedNote!.ETag))
                            {
                                _lastSavedPendingSend = savedNote;
                            }
                            else
                                _logger.LogWarning("ETag mismatch, not updating last saved");
                            break;
                        case SaveResultStatus.Deleted:
                            _saveStatus = SaveStatus.Saved;
                            // Purged stops further saves, because RequiresSaveUnsafe excludes it,
                            // and IsDeleted reports true.
                            _deleteStatus = DeleteStatus.Purged;
                            break;
                        case SaveResultStatus.Cancelled:
                            _saveStatus = SaveStatus.NotSaved;
                            break;
                        case SaveResultStatus.Failed:
                            _saveStatus = SaveStatus.Failed;
                            break;
                        default:
                            break;
                    }
                }
            });

            return resultStatus;
        }

        /// <summary>
        /// Sends the saved snapshot, not the live content. sendingLatest records whether that
        /// snapshot matched the live note when the send started, which decides whether success
        /// means Sent or only NotSent.
        /// </summary>
        public async Task<SendResultStatus> SendAsync(INoteSender sender, CancellationToken cancellationToken)
        {
            using var _ = _logger.NewScope(scope => scope.Note(this));
            var sendingLatest = false;
            SavedNote? savedNote = null;
            string? serverId = null;

            UpdateStatusAndFire(() =>
            {
                _logger.LogInformation("Start send");
                _sendStatus = SendStatus.Sending;
                savedNote = _lastSavedPendingSend;
                serverId = _serverId;
                sendingLatest = _saveStatus == SaveStatus.Saved;
            });

            // The lock is not held during the network call, so edits and server updates can happen
            // while the send is in flight.
            var sendResult = await sender.SendAsync(savedNote, cancellationToken);
            var sendResultStatus = sendResult.Status;

            UpdateStatusAndFire(c =>
            {
                _logger.LogInformation("Finished send status={resultStatus}, newTag={resultETag}", sendResultStatus,
                    sendResult.ETag);

                // If a new server ID has been introduced by a conflict while sending, throw away this result
                if (savedNote == null || !Equals(_serverId, serverId))
                {
                    _sendStatus = SendStatus.NotSent;
                    return;
                }
                
                switch (sendResultStatus)
                {
                    case SendResultStatus.Sent:
                        // The sent snapshot is now the server version; marking NotSaved makes the
                        // new ETag and hash get saved.
                        _eTag = sendResult.ETag;
                        _expiryDate = sendResult.ExpiryDate;
                        _lastKnownServerBodyHash = savedNote.Note.GetBodyHash();
                        _lastSavedPendingSend = null;
                        _links.UpdateFromSuccessfulSend(savedNote.Note, c);
                        _tags.UpdateFromSuccessfulSend(savedNote.Note, c);
                        _saveStatus = SaveStatus.NotSaved;
                        
                        // Example: the note was Saved at start and not edited during the send, so
                        // Sending becomes Sent. If an edit during the send set NotSent, or the
                        // note was already NotSaved at start, the result is NotSent so another
                        // send follows.
                        if (_sendStatus == SendStatus.Sending) _sendStatus = sendingLatest ? SendStatus.Sent : SendStatus.NotSent;
                        _hasMergedUpdateToSend = false;
                        
                        break;

                    case SendResultStatus.Deleted:
                        _lastSavedPendingSend = null;
                        _sendStatus = SendStatus.Sent;
                        _saveStatus = SaveStatus.NotSaved;
                        _deleteStatus = DeleteStatus.DeletedOnServer;

                        break;

                    case SendResultStatus.Missing:
                        _sendStatus = SendStatus.NotSent;
                        break;

                    // While a merged server update waits to go out, a conflict reply leaves every
                    // field as it is, including the snapshot.
                    case SendResultStatus.Conflicted when _hasMergedUpdateToSend:
                        break;

                    // Edit and MarkForDeletion keep Conflicted, and RequiresSend refuses it. Only
                    // a later TryUpdateFromServer or DeletedFromServer moves the note on.
                    case SendResultStatus.Conflicted:
                        _lastSavedPendingSend = null;
                        _sendStatus = SendStatus.Conflicted;
                        break;

                    case SendResultStatus.Cancelled:
                        _sendStatus = SendStatus.NotSent;
                        break;

                    // The rejected snapshot is dropped and the note is marked NotSaved. TooLarge
                    // is recorded only when that snapshot was the latest content; otherwise the
                    // newer content is tried after another save.
                    case SendResultStatus.TooLarge:
                        _lastSavedPendingSend = null;
                        if (_sendStatus == SendStatus.Sending)
                        {
                            _sendStatus = sendingLatest ? SendStatus.TooLarge : SendStatus.NotSent;
                        }
                        _saveStatus = SaveStatus.NotSaved;
                        break;
                    case SendResultStatus.Failed:
                        if (_sendStatus == SendStatus.Sending) _sendStatus = SendStatus.Failed;
                        break;
                    default:
                        break;
                }

                // The priority flag survives every outcome except one that leaves the note Sent.
                if (_sendStatus == SendStatus.Sent) _highPrioritySendRequested = false;
            });

            return sendResultStatus;
        }

        public bool RequiresSend(out bool isPrioritySend)
        {
            lock (_lock)
            {
                return RequiresSendUnsafe(out isPrioritySend);
            }
        }

        /// <summary>
        /// isPrioritySend is set even when false is returned. A send needs a completed save, a send
        /// status of New, NotSent or Failed, no deletion past DeletedLocally, and initialized
        /// links.
        /// </summary>
        private bool RequiresSendUnsafe(out bool isPrioritySend)
        {
            isPrioritySend = _highPrioritySendRequested;
            return _saveStatus == SaveStatus.Saved
                   && (_sendStatus == SendStatus.New || _sendStatus == SendStatus.NotSent || _sendStatus == SendStatus.Failed)
                   && (_deleteStatus == DeleteStatus.NotDeleted || _deleteStatus == DeleteStatus.DeletedLocally)
                   && _links.Initialized;
        }

        public bool RequiresSave()
        {
            lock (Lock)
            {
                return RequiresSaveUnsafe();
            }
        }

        /// <summary>
        /// The or-pattern groups the three save states, and &amp;&amp; then applies to the whole.
        /// Saving and Saved never require a save, and neither does anything once Purged.
        /// </summary>
        private bool RequiresSaveUnsafe()
        {
            return _saveStatus is SaveStatus.New or SaveStatus.NotSaved or SaveStatus.Failed
                   && _deleteStatus != DeleteStatus.Purged;
        }

        /// <summary>
        /// DeletedLocally is not yet counted because the deletion still has to reach the server.
        /// </summary>
        public bool IsDeleted()
        {
            lock (_lock)
            {
                return _deleteStatus is DeleteStatus.DeletedOnServer or DeleteStatus.Purged;
            }
        }

        #endregion

        #region Items

        private IMediaNoteItem AddExistingPhotoItemJsonDto(string json, int index = -1)
        {
            // The four AddExisting variants deserialize the same media DTO type and differ only in
            // the item type passed on for logging.
            var photoItem = NoteItemHelper.ToMediaNoteItem(JsonConvert.DeserializeObject<Pelravel.Responder.Core.GatewayClients.Generated.Notes.MediaNoteItem>(json), this, _noteContext.EvidenceService);
            return AddNoteItem(photoItem, item => item, ItemType.Photo, photoItem.Id, index);
        }

        private IMediaNoteItem AddExistingAudioItemJsonDto(string json, int index = -1)
        {
            var audioItem = NoteItemHelper.ToMediaNoteItem(JsonConvert.DeserializeObject<Pelravel.Responder.Core.GatewayClients.Generated.Notes.MediaNoteItem>(json), this, _noteContext.EvidenceService);
            return AddNoteItem(audioItem, item => item, ItemType.Audio, audioItem.Id, index);
        }

        private IMediaNoteItem AddExistingVideoItemJsonDto(string json, int index = -1)
        {
            var videoItem = NoteItemHelper.ToMediaNoteItem(JsonConvert.DeserializeObject<Pelravel.Responder.Core.GatewayClients.Generated.Notes.MediaNoteItem>(json), this, _noteContext.EvidenceService);
            return AddNoteItem(videoItem, item => item, ItemType.Video, videoItem.Id, index);
        }

        private IMediaNoteItem AddExistingFileItemJsonDto(string json, int index = -1)
        {
            var fileItem = NoteItemHelper.ToMediaNoteItem(JsonConvert.DeserializeObject<Pelravel.Responder.Core.GatewayClients.Generated.Notes.MediaNoteItem>(json), this, _noteContext.EvidenceService);
            return AddNoteItem(fileItem, item => item, ItemType.File, fileItem.Id, index);
        }

        /// <summary>
        /// Unknown evidence is added as a file item; any other unmatched value returns null and
        /// adds nothing.
        /// </summary>
        public IMediaNoteItem? AddExistingMediaItemJsonDto(string json, EvidenceType evidenceType, int index = -1) =>
            evidenceType switch
            {
                EvidenceType.Audio => AddExistingAudioItemJsonDto(json, index),
                EvidenceType.Photo => AddExistingPhotoItemJsonDto(json, index),
                EvidenceType.Video => AddExistingVideoItemJsonDto(json, index),
                EvidenceType.File => AddExistingFileItemJsonDto(json, index),
                EvidenceType.Unknown => AddExistingFileItemJsonDto(json, index),
                _ => null
            };


        /// <summary>
        /// Constructs and adds a new <see cref="ITextNoteItem"/> to this note with the supplied text.
        /// </summary>
        public ITextNoteItem AddTextItem(string text, int index = -1)
        {
            // An index of -1 or any negative value appends; see AddNoteItemUnsafe.
            return AddNoteItem(text, NewTextItem, ItemType.Text, null, index);
        }

        /// <summary>
        /// Constructs and adds a new <see cref="IMediaNoteItem"/> to this note with the supplied item.
        /// </summary>
        public IMediaNoteItem AddPhotoItem(IEvidenceItem item, int index = -1)
        {
            return AddNoteItem(item, NewPhotoItem, ItemType.Photo, item.Id, index);
        }

        /// <summary>
        /// Constructs and adds a new <see cref="IMediaNoteItem"/> to this note with the supplied item.
        /// </summary>
        public IMediaNoteItem AddAudioItem(IEvidenceItem item, int index = -1)
        {
            return AddNoteItem(item, NewAudioItem, ItemType.Audio, item.Id, index);
        }

        /// <summary>
        /// Constructs and adds a new <see cref="IMediaNoteItem"/> to this note with the supplied item.
        /// </summary>
        public IMediaNoteItem AddVideoItem(IEvidenceItem item, int index = -1)
        {
            return AddNoteItem(item, NewVideoItem, ItemType.Video, item.Id, index);
        }

        /// <summary>
        /// Constructs and adds a new <see cref="IMediaNoteItem"/> to this note with the supplied item.
        /// </summary>
        public IMediaNoteItem AddFileItem(IEvidenceItem item, int index = -1)
        {
            return AddNoteItem(item, NewFileItem, ItemType.File, item.Id, index);
        }

        /// <summary>
        /// Constructs and adds a new <see cref="IMediaNoteItem"/> to this note with the supplied item.
        /// </summary>
        public IMediaNoteItem? AddMediaItem(IEvidenceItem item, int index = -1) =>
            item switch
            {
                {IsImported: true} => AddFileItem(item, index),
                {EvidenceType: EvidenceType.Audio} => AddAudioItem(item, index),
                {EvidenceType: EvidenceType.Photo} => AddPhotoItem(item, index),
                {EvidenceType: EvidenceType.Video} => AddVideoItem(item, index),
                _ => null
            };

        /// <summary>
        /// ToItemType runs before the edit starts. The cast to BaseNoteItem runs inside the edit,
        /// so a failing cast is logged as a failed add and rethrown.
        /// </summary>
        public void AddItemAtIndex(INoteItem item, int index)
        {
            var id = (item as IMediaNoteItem)?.Id;

            AddNoteItem(
                null,
                _ => (BaseNoteItem) item,
                ToItemType(item),
                id,
                index);
        }

        /// <summary>
        /// Unlike AddExistingMediaItemJsonDto, Unknown evidence throws here instead of mapping to
        /// File.
        /// </summary>
        private static ItemType ToItemType(INoteItem item) => item is IMediaNoteItem m
            ? m.EvidenceItem.EvidenceType switch
            {
                EvidenceType.Photo => ItemType.Photo,
                EvidenceType.Audio => ItemType.Audio,
                EvidenceType.Video => ItemType.Video,
                EvidenceType.File => ItemType.File,
                _ => throw new ArgumentOutOfRangeException()
            }
            : ItemType.Text;

        private TextNoteItem NewTextItem(string text)
        {
            return new TextNoteItem(this, text);
        }

        private MediaNoteItem NewPhotoItem(IEvidenceItem evidence)
        {
            return new MediaNoteItem(this, evidence);
        }

        private MediaNoteItem NewAudioItem(IEvidenceItem evidence)
        {
            return new MediaNoteItem(this, evidence);
        }

        private MediaNoteItem NewVideoItem(IEvidenceItem evidence)
        {
            return new MediaNoteItem(this, evidence);
        }

        private MediaNoteItem NewFileItem(IEvidenceItem evidence)
        {
            return new MediaNoteItem(this, evidence);
        }

        /// <summary>
        /// The item is built inside Edit, so under the lock, and Edit&lt;T&gt; records a change.
        /// Every successful add therefore marks the note NotSaved and NotSent (unless Conflicted)
        /// and records a modification. Exceptions are logged and rethrown unchanged.
        /// </summary>
        private TNoteItem AddNoteItem<TNoteItem, TParam>(
            TParam param,
            Func<TParam, TNoteItem> noteItemSource,
            ItemType itemType,
            string? id = null,
            int index = -1) where TNoteItem : BaseNoteItem
        {
            using var _ = _logger.NewScope(s => s.AddNoteItem(this, itemType, id));
            _logger.LogStartOperation($"Adding {itemType} to note");
            
            try
            {
                var result = Edit(() => AddNoteItemUnsafe(noteItemSource(param), index));
                _logger.LogEndOperationSuccess($"Successfully added {itemType} to note");
                return result;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, $"Failed to add {itemType} to note");
                throw;
            }
        }

        private TNoteItem AddNoteItemUnsafe<TNoteItem>(TNoteItem item, int index = -1) where TNoteItem : BaseNoteItem
        {
            // A non-negative index inserts at that position; anything negative appends.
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

        /// <summary>
        /// Edit records a change even if the item is not in the note, so removing an absent item
        /// still marks the note modified and unsent.
        /// </summary>
        public void RemoveItem(INoteItem noteItem)
        {
            using var _ = _logger.NewScope(s => s.RemoveNoteItem(this, noteItem));
            _logger.LogStartOperation("Removing item from note");
            
            try
            {
                Edit(() => RemoveItemUnsafe(noteItem));
                _logger.LogEndOperationSuccess("Successfully removed item from note");
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Failed to remove item from note");
                throw;
            }
        }

        private void RemoveItemUnsafe(INoteItem noteItem)
        {
            // Items that are not BaseNoteItem, or that are not in this note, are ignored.
            if (noteItem is BaseNoteItem item && _items.Contains(item))
            {
                _items.Remove(item);
            }
        }

        /// <summary>
        /// Only text items are searched; media items never match.
        /// </summary>
        public bool ContainsText(string searchText)
        {
            lock (_lock)
            {
                return _items.Values.OfType<TextNoteItem>().Any(x => x.ContainsText(searchText));
            }
        }

        #endregion
        
        #region Edit
        /// <summary>
        /// The priority flag is set only for content or pending-link changes, so an edit that
        /// changes only the workspace state is not a priority send.
        /// </summary>
        public void EditHighPriority(Action<INoteUpdateContext> update)
        {
            Edit(c =>
            {
                update(c);
                if (c.IsPendingLinksChanged || c.HasChanges) _highPrioritySendRequested = true;
            });
        }

        /// <summary>
        /// Records a change however update behaves, so the note is always marked modified, NotSaved
        /// and NotSent.
        /// </summary>
        public void Edit(Action update) => Edit(c =>
        {
            update();
            c.RecordChange();
        });

        /// <summary>
        /// The main edit path. Any pending-link, workspace-state or content change marks NotSaved,
        /// but only content changes update the modification time and mark NotSent. Example: a
        /// workspace-state-only edit is saved but not sent again.
        /// </summary>
        public void Edit(Action<INoteUpdateContext> update) =>
            UpdateStatusAndFire(c =>
            {
                update(c);
                if (c.IsPendingLinksChanged || c.IsWorkspaceStateChanged || c.HasChanges) _saveStatus = SaveStatus.NotSaved;
                if (c.HasChanges)
                {
                    _metaData.RecordModification();
                    if (_sendStatus != SendStatus.Conflicted) _sendStatus = SendStatus.NotSent;
                }
            });

        /// <summary>
        /// The change is recorded before update runs, so it counts as a content change whatever
        /// update does.
        /// </summary>
        public T Edit<T>(Func<T> update)
        {
            return Edit(context =>
            {
                context.RecordChange();
                return update();
            });
        }

        /// <summary>
        /// The result is captured in a closure. Edit runs synchronously, so it is assigned by the
        /// time Edit returns.
        /// </summary>
        private T Edit<T>(Func<INoteUpdateContext, T> update)
        {
            var result = default(T);
            Edit(c => { result = update(c); });
            return result;
        }
        #endregion
        
        private void UpdateStatusAndFire(Action update)
        {
            UpdateStatusAndFire(_ => update());
        }

        private void UpdateStatusAndFire(Action<INoteUpdateContext> update)
        {
            Update(context =>
            {
                UpdateWithStatusChangesUnsafe(context, update);
            });
        }

        /// <summary>
        /// Each call gets its own context and runs that context's post-update actions after the
        /// lock is released. A nested Update inside another update runs its actions on return while
        /// the outer lock is still held.
        /// </summary>
        private void Update(Action<INoteUpdateContext> update)
        {
            var context = new NoteUpdateContext();

            lock (Lock)
            {
                update(context);
            }
            
            context.RunPostUpdateActions();
        }

        /// <summary>
        /// The old statuses are captured before update runs, so an outer call also sees changes
        /// made by nested calls. Example: outer count 1, inner edit count 2, and the inner edit
        /// returns without firing; the outer one drops to 0 and queues events for every status the
        /// inner edit changed.
        /// </summary>
        private void UpdateWithStatusChangesUnsafe(INoteUpdateContext context, Action<INoteUpdateContext> update)
        {
            _editNestCount++;

            _logger.LogInformation(
                @"Updating note status: eTag={eTag}, statuses: {saveStatus}, {syncStatus}, {receiveStatus}, {deleteStatus}, highPrioritySendRequested:{highPrioritySendRequested}",
                _eTag, _saveStatus, _sendStatus, _receiveStatus, _deleteStatus, _highPrioritySendRequested);


            var oldSaveStatus = _saveStatus;
            var oldSendStatus = _sendStatus;
            var oldReceiveStatus = _receiveStatus;
            var oldDeleteStatus = _deleteStatus;
            update(context);

            var saveStatusUpdated = !Equals(oldSaveStatus, _saveStatus);
            var sendStatusUpdated = !Equals(oldSendStatus, _sendStatus);
            var receiveStatusUpdated = !Equals(oldReceiveStatus, _receiveStatus);
            var deleteStatusUpdated = !Equals(oldDeleteStatus, _deleteStatus);

            // Only send and receive changes refresh the status summary; save and delete changes do
            // not.
            if (sendStatusUpdated || receiveStatusUpdated)
            {
                _statusSyncSummary.RefreshStatus(context);
            }

            _logger.LogInformation(
                @"Updated note status: eTag={eTag}, statuses: {saveStatus}, {syncStatus}, {receiveStatus}, {deleteStatus}, highPrioritySendRequested:{highPrioritySendRequested}",
                _eTag, _saveStatus, _sendStatus, _receiveStatus, _deleteStatus, _highPrioritySendRequested);

            if (--_editNestCount == 0)
            {
                FireChanges(context, deleteStatusUpdated, saveStatusUpdated, sendStatusUpdated, receiveStatusUpdated);
            }
        }

        /// <summary>
        /// Events are queued on the context in this order: delete, save, sync, receive. They are
        /// raised after the lock is released, not while it is held.
        /// </summary>
        private void FireChanges(
            IUpdateContext context,
            bool deleteUpdated,
            bool saveUpdated,
            bool syncUpdated,
            bool receiveUpdated)
        {
            void FireChange(EventHandler? handler, bool shouldFireEvent)
            {
                if (shouldFireEvent) context.FireEventPostUpdate(handler, this);
            }

            FireChange(DeleteStatusChanged, deleteUpdated);
            FireChange(SaveStatusChanged, saveUpdated);
            FireChange(SyncStatusChanged, syncUpdated);
            FireChange(ReceiveStatusChanged, receiveUpdated);
        }

        /// <summary>
        /// An empty note with no links is marked for deletion rather than completed. IsEmpty and
        /// MarkForDeletion take the lock separately, and EditingComplete is raised with no lock
        /// held.
        /// </summary>
        public void StopEditing()
        {
            if (IsEmpty())
            {
                MarkForDeletion();
            }
            else
            {
                EditingComplete?.Invoke(this, EventArgs.Empty);
            }
        }

        private bool IsEmpty()
        {
            lock (_lock)
            {
                return _items.Count == 0 && !_links.HasLinks;
            }
        }

        public void PendingUpdate()
        {
            // Marks that a server update is on its way; ErrorDownloadingUpdate and
            // TryUpdateFromServer later move it on from Pending.
            UpdateStatusAndFire((() => _receiveStatus = ReceiveStatus.Pending));
        }

        public void ErrorDownloadingUpdate()
        {
            UpdateStatusAndFire(() =>
            {
                // Only set to Error if it's Pending, otherwise the pending update may have been handled
                if (_receiveStatus == ReceiveStatus.Pending) _receiveStatus = ReceiveStatus.Error;
            });
        }

        public void OnDeleted()
        {
            // Removes all items without status tracking, so no status changes and no status events
            // are raised.
            Update(_ =>
            {
                _items?.RemoveAllUnsafe();
            });
        }

        public void Dispose()
        {
            // Disposes the summaries, items and links while holding the lock, so no update can run
            // halfway through disposal.
            lock (_lock)
            {
                _syncSummary.Dispose();
                _statusSyncSummary.Dispose();
                _items.Dispose();
                _links.Dispose();
            }
        }

        #region Events

        public event EventHandler? SaveStatusChanged;
        public event EventHandler? SyncStatusChanged;
        public event EventHandler<ServerUpdateEventArgs>? UpdatedFromServer;
        public event EventHandler? DeleteStatusChanged;
        public event EventHandler? ReceiveStatusChanged;
        public event EventHandler? EditingComplete; // Fired when the user stops editing a note that is not empty.

        private void OnUpdatedFromServer(bool useServerBody)
        {
            // Raised directly, after TryUpdateFromServer's update has released the lock; the
            // argument tells handlers whether the items were replaced from the server.
            var args = new ServerUpdateEventArgs(useServerBody);
            UpdatedFromServer?.Invoke(this, args);
        }

        #endregion
    }
}
