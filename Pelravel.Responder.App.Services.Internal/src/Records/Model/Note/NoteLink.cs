/*
 * Models one note-to-incident-record link keyed by case number. It holds a NoteLinkState that
 * starts from an initial link type and then moves on user actions, server updates and changes to
 * the records that share the case number. Each link gets an incident record reference from its
 * parent collection and listens to its primary identity, primary state and collection events.
 * State-changing work goes through the parent's EditLink or EditLinkAndDeleteUnlinked so it runs
 * inside the parent's update context, and the Unsafe methods rely on that. SetState is the one
 * place state changes, and Dispose must be called to unhook the events and release the reference.
 */
using System;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.Note.Links;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note
{
    /// <summary>
    /// This represents a note's link to an IR.
    /// These links are indexed by the IRs case number.
    /// Two (or more) IRs can have the same case number.
    /// If one or the other exists on the server, and the other exists as new to the client
    /// we need to track all sorts of information, like who is in the dto, do we need to display a conflict,
    /// or can we wait to resolve it until next send, and should we block user entry.
    /// </summary>
    public class NoteLink : INoteLink, IDisposable
    {
        /// <summary>
        /// Owning collection; supplies the shared lock, the record reference for the case number
        /// and the edit entry points that wrap every state change.
        /// </summary>
        private readonly INoteLinksInternal                     _parent;
        private readonly string                                 _caseNumber;
        /// <summary>
        /// Reference to all records sharing this case number; subscribed in the shared constructor
        /// and released in Dispose.
        /// </summary>
        private readonly IIncidentRecordReference               _recordReference;
        /// <summary>
        /// The type the link was created or restored with; CalculateLinkState derives the state
        /// from it, and it does not follow later changes to _state.
        /// </summary>
        private readonly NoteLinkType                           _initialLinkType;
        /// <summary>
        /// FormClientId of the record this link added as new; set only for a PendingNew record or
        /// when restoring a saved link, and used to find that record among those sharing the case
        /// number.
        /// </summary>
        private readonly string                                 _newFormClientId;
        private readonly ILogger<NoteLink>                      _logger;
        /// <summary>
        /// Identity written to SavedNoteLink and to the state-change log; a restored link keeps its
        /// saved id.
        /// </summary>
        private readonly string                                 _id;

        /// <summary>
        /// Current state; read from outside under the parent lock through LinkState.
        /// </summary>
        private NoteLinkState                                   _state;
        /// <summary>
        /// State held before a Remove that took the link out of the DTO, so UndoRemove can restore
        /// it; cleared when the server orphans the link.
        /// </summary>
        private NoteLinkState?                                  _undoRemoveState;

        public event EventHandler?                              LocalIncidentRecordIdentityChanged;

        /// <summary>
        /// Builds a link for a case number the server already carries; _state is set directly and
        /// InitializeLinkState is not called, so the reference's IsPendingNew flag is not touched.
        /// </summary>
        public static NoteLink CreateLinked(INoteLinksInternal parent, string caseNumber, ILoggerFactory loggerFactory)
        {
            return new NoteLink(parent, caseNumber, null, NoteLinkType.Linked, loggerFactory)
            {
                _state = NoteLinkState.Linked
            };
        }

        /// <summary>
        /// Restores a saved link, reusing its id, case number and FormClientId and taking its link
        /// type as the initial type, then recomputes the current state.
        /// </summary>
        public NoteLink(INoteLinksInternal parent, SavedNoteLink saved, ILoggerFactory loggerFactory) : this(parent, saved.CaseNumber, saved.NewFormClientId, saved.LinkType, loggerFactory, saved.Id)
        {
            InitializeLinkState();
        }

        /// <summary>
        /// Creates a pending link for a record the user picked: an editable record on the server
        /// gives PendingOnServer, an editable record not yet on the server gives PendingNew and
        /// keeps its FormClientId, and any other record gives PendingOrphan.
        /// </summary>
        public NoteLink(INoteLinksInternal parent, IIncidentRecord record, ILoggerFactory loggerFactory) : this(parent, record.CaseNumber, loggerFactory, null)
        {
            if (record is IEditableIncidentRecord editableRecord)
            {
                if (editableRecord.IsOnServer)
                {
                    _initialLinkType = NoteLinkType.PendingOnServer;
                }
                else
                {
                    _initialLinkType = NoteLinkType.PendingNew;
                    _newFormClientId = editableRecord.FormClientId;
                }

            }
            else
            {
                _initialLinkType = NoteLinkType.PendingOrphan;
            }

            InitializeLinkState();
        }

        private NoteLink(INoteLinksInternal parent, string caseNumber, string? newFormClientId, NoteLinkType initialLinkType, ILoggerFactory loggerFactory, string? id = null) : this(parent, caseNumber, loggerFactory, id)
        {
            _newFormClientId = newFormClientId;
            _initialLinkType = initialLinkType;
        }

        /// <summary>
        /// Shared setup for every constructor path: gets the record reference for the case number
        /// from the parent and subscribes to its three events before the calling constructor sets
        /// the initial type.
        /// </summary>
        private NoteLink(INoteLinksInternal parent, string caseNumber, ILoggerFactory loggerFactory, string? id)
        {
            _parent = parent;
            _caseNumber = caseNumber;
            _logger = loggerFactory.CreateLogger<NoteLink>();
            // A null or empty id gets a new GUID, so every link has an id for saving and logging.
            _id = String.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;

            _recordReference = parent.GetIncidentRecordReference(caseNumber);
            _recordReference.PrimaryIdentityChanged += OnRecordsPrimaryIdentityChanged;
            _recordReference.PrimaryStateChanged += OnRecordsPrimaryStateChanged;
            _recordReference.CollectionChanged += OnRecordsCollectionChanged;
        }

        /// <summary>
        /// Computes the state from the initial type under the parent lock; runs at construction and
        /// again for every link from NoteLinks.InitializeLinkStates.
        /// </summary>
        public void InitializeLinkState()
        {
            lock (_parent.Lock)
            {
                _state = CalculateLinkState();
                // Only mark the record as owned, and non-disposable, if the link is being created as new (not reconciled with a record that already exists).
                _recordReference.IsPendingNew = _state.ToLinkType() == NoteLinkType.PendingNew;
            }
        }

        /// <summary>
        /// If the initial type says we are new, the link can be
        /// PendingNewOrphan   if the new IR is not present.
        /// Conflicted         if the new IR is NOT the "Primary" IR.
        /// PendingNewOnServer if the new IR is the "Primary" IR, AND it is on server.
        /// PendingNew         otherwise.
        /// For any other initial type the link takes the matching state.
        /// </summary>
        public NoteLinkState CalculateLinkState()
        {
            // Only PendingNew looks at the records; for example, a link restored as
            // PendingOnServer comes back as PendingOnServer whatever records exist.
            return _initialLinkType switch
            {
                NoteLinkType.PendingNew      => CalculatePendingNewLinkState(),
                NoteLinkType.PendingOnServer => NoteLinkState.PendingOnServer,
                NoteLinkType.PendingOrphan   => NoteLinkState.PendingOrphan,
                NoteLinkType.Linked          => NoteLinkState.Linked,
                NoteLinkType.Orphan          => NoteLinkState.Orphan,
                NoteLinkType.Removed         => NoteLinkState.Removed,
                _                            => throw new ArgumentOutOfRangeException()
            };
        }

        /// <summary>
        /// Order matters: the missing-record check comes first, so a deleted new record is reported
        /// as an orphan rather than as a conflict.
        /// </summary>
        private NoteLinkState CalculatePendingNewLinkState()
        {
            if (NewIncidentRecord == null)
            {
                // Brand new, or was deleted while editing.
                return NoteLinkState.PendingNewOrphan;
            }

            if (!IsNewRecordPrimary())
            {
                return NoteLinkState.Conflicted;
            }

            if (IsNewRecordOnServer())
            {
                return NoteLinkState.PendingNewOnServer;
            }

            return NoteLinkState.PendingNew;
        }

        public string CaseNumber => _caseNumber;

        public NoteLinkState LinkState
        {
            get
            {
                lock (_parent.Lock)
                {
                    return _state;
                }
            }
        }

        /// <summary>
        /// While conflicted, the user's own new record is the local one and the primary record is
        /// the conflicting one; otherwise the primary record for the case number is used.
        /// </summary>
        public IEditableIncidentRecord? LocalIncidentRecord   =>
            LinkState == NoteLinkState.Conflicted ? NewIncidentRecord : PrimaryIncidentRecord;
        public IEditableIncidentRecord? ConflictingIncidentRecord => LinkState == NoteLinkState.Conflicted ? PrimaryIncidentRecord : null;
        public bool IncludeInDto => LinkState.IncludeCaseNumberInDto();
        public bool HasPendingUpdate => LinkState.IsPendingUpdate();
        public bool IsRemoved => LinkState.IsRemoved();
        /// <summary>
        /// True only while Removed with a saved prior state; a link that went straight to Orphan on
        /// Remove has nothing to restore.
        /// </summary>
        public bool CanUndoRemove => _undoRemoveState.HasValue && _state == NoteLinkState.Removed;
        private IEditableIncidentRecord? PrimaryIncidentRecord => _recordReference.PrimaryRecord;
        private IEditableIncidentRecord? NewIncidentRecord     => _recordReference.GetRecordByFormClientId(_newFormClientId);

        /// <summary>
        /// Saves the current state rather than the initial type, so a restored link starts from
        /// where it was left.
        /// </summary>
        public SavedNoteLink ToSaved()
        {
            return new SavedNoteLink(CaseNumber, _newFormClientId, _state, _id);
        }

        /// <summary>
        /// Inclusion on the server confirms a pending link as Linked. Absence orphans a non-pending
        /// link and drops any undo state. A pending link the server lacks, and a non-pending link
        /// it has, are left unchanged.
        /// </summary>
        public void UpdateFromServer(bool includedOnServer, INoteUpdateContext updateContext)
        {
            if (includedOnServer && _state.IsPendingLink())
            {
                SetState(NoteLinkState.Linked, updateContext);
            }

            if (!includedOnServer && !_state.IsPendingLink())
            {
                _undoRemoveState = null;
                SetState(NoteLinkState.Orphan, updateContext);
            }
        }

        /// <summary>
        /// Runs inside the parent's edit with orphan cleanup, so a link that ends up Orphan here is
        /// dropped from the collection and disposed in the same edit.
        /// </summary>
        public void Remove()
        {
            _parent.EditLinkAndDeleteUnlinked(RemoveUnsafe);
        }

        public void UndoRemove()
        {
            _parent.EditLink(UndoRemoveUnsafe);
        }

        public void LinkConflictingRecord()
        {
            _parent.EditLink(LinkConflictingRecordUnsafe);
        }

        /// <summary>
        /// Accepts the conflict: tells the user's new record the conflict is resolved and moves the
        /// link to PendingNewOrphan, which UpdateFromRecordChange no longer reconsiders.
        /// </summary>
        private void LinkConflictingRecordUnsafe(INoteUpdateContext updateContext)
        {
            NewIncidentRecord?.ConflictResolved();
            SetState(NoteLinkState.PendingNewOrphan, updateContext);
        }

        /// <summary>
        /// A link whose case number is currently sent becomes Removed and remembers its state for
        /// undo; any other link becomes Orphan and is deleted by the surrounding
        /// EditLinkAndDeleteUnlinked.
        /// </summary>
        private void RemoveUnsafe(INoteUpdateContext updateContext)
        {
            NoteLinkState newState;
            if (_state.IncludeCaseNumberInDto())
            {
                newState    = NoteLinkState.Removed;
                _undoRemoveState = _state;
            }
            else
            {
                newState    = NoteLinkState.Orphan;
            }

            SetState(newState, updateContext);
        }

        internal void UndoRemoveUnsafe(INoteUpdateContext context)
        {
            // Expects a saved state to be present, as CanUndoRemove checks. A pending state comes
            // back unchanged; any other saved state comes back as PendingOnServer, so the link is
            // sent again.
            var undoRemoveState = _undoRemoveState!.Value;
            if (undoRemoveState.IsPendingLink())
            {
                SetState(undoRemoveState, context);
            }
            else
            {
                SetState(NoteLinkState.PendingOnServer, context);
            }
        }

        private void OnRecordsCollectionChanged(object? source, EventArgs args)
        {
            UpdateFromRecordChange();
        }

        /// <summary>
        /// Identity changes are only passed on to listeners; they never change the link state.
        /// </summary>
        private void OnRecordsPrimaryIdentityChanged(object? source, EventArgs args)
        {
            LocalIncidentRecordIdentityChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnRecordsPrimaryStateChanged(object? source, EventArgs args)
        {
            UpdateFromRecordChange();
        }

        /// <summary>
        /// Record events arrive outside any edit, so the recheck goes through the parent to run
        /// with its update context.
        /// </summary>
        private void UpdateFromRecordChange()
        {
            _parent.EditLink(UpdateFromRecordChange);
        }

        private void UpdateFromRecordChange(INoteUpdateContext context)
        {
            // If we were created new (pending) check to see if we always are (never added an IR for a case number that already had a IR).
            if (_state == NoteLinkState.PendingNew)
            {
                if (NewIncidentRecord == null)
                {
                    SetState(NoteLinkState.PendingNewOrphan, context);
                    return;
                }

                // DANGER - If the primary IR has changed this note may represent a different IR.
                if (!IsNewRecordPrimary())
                {
                    SetState(NoteLinkState.Conflicted, context);
                    return;
                }

                if (IsNewRecordOnServer())
                {
                    SetState(NoteLinkState.PendingNewOnServer, context);
                }
                // No other state transition.
            }
            // If we where conflicted, and the new record is no longer present, all we can do is turn us into an orphan.
            else if (_state == NoteLinkState.Conflicted && NewIncidentRecord == null)
            {
                SetState(NoteLinkState.PendingNewOrphan, context);
            }
        }

        /// <summary>
        /// Single state setter. RecordChange is reported only when DTO membership flips and
        /// RecordPendingLinkChange only when the link type changes; a move that changes neither is
        /// only logged.
        /// </summary>
        private void SetState(NoteLinkState newState, INoteUpdateContext context)
        {
            // Prepare to see what, if anything has changed.
            var oldIncludeCaseNumberInDto = _state.IncludeCaseNumberInDto();
            var oldLinkType               = _state.ToLinkType();
            var oldState                  = _state;

            // Update our fields and cached values.
            _state = newState;

            // See what changed.
            var newIncludeCaseNumberInDto = _state.IncludeCaseNumberInDto();
            var newLinkType               = _state.ToLinkType();

            // Record the old/new state as appropriate.
            if (oldIncludeCaseNumberInDto != newIncludeCaseNumberInDto)
            {
                context.RecordChange();
            }

            if (oldLinkType != newLinkType)
            {
                // Keeps the reference's IsPendingNew flag equal to whether the new link type is
                // PendingNew, matching what InitializeLinkState set at creation.
                _recordReference.IsPendingNew = newLinkType == NoteLinkType.PendingNew;
                context.RecordPendingLinkChange();
            }

            _logger.LogInformation("Changing NoteLinkState id={ID}, oldState={OldState}, newState={NewState}, oldLinkType={OldLinkType}, newLinkType={NewLinkType}, wasInDto={WasInDto}, isInDto={IsInDto}", _id, oldState, newState, oldLinkType, newLinkType, oldIncludeCaseNumberInDto, newIncludeCaseNumberInDto);
        }

        /// <summary>
        /// The DANGER case - IR changed to an existing IR with the same case number while editing the note.
        /// </summary>
        private bool IsNewRecordPrimary()
        {
            // Compares FormClientIds; when there is no primary record, this is true only if
            // _newFormClientId is also null.
            return Equals(_newFormClientId, PrimaryIncidentRecord?.FormClientId);
        }

        private bool IsNewRecordOnServer()
        {
            // A missing new record counts as not on the server.
            return NewIncidentRecord?.IsOnServer ?? false;
        }

        /// <summary>
        /// Unhooks all three handlers before disposing the reference, so a disposed link no longer
        /// reacts to record changes.
        /// </summary>
        public void Dispose()
        {
            _recordReference.PrimaryIdentityChanged -= OnRecordsPrimaryIdentityChanged;
            _recordReference.PrimaryStateChanged    -= OnRecordsPrimaryStateChanged;
            _recordReference.CollectionChanged      -= OnRecordsCollectionChanged;
            _recordReference.Dispose();
        }
    }
}
