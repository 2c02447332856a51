/*
 * Tracks how one note is linked to the incident record behind a case number. The link is kept as a
 * NoteLinkState, which decides whether the case number goes into the note DTO and whether a link
 * change is pending. Construction takes a record reference from the parent and subscribes to its
 * events, so record changes can move the state; Dispose removes those subscriptions. Every
 * transition goes through SetState, which reports changes to the update context. The parent
 * supplies that context when it runs the *Unsafe methods through EditLink. Removing a linked note
 * remembers its prior state so the removal can be undone.
 */
using System;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Model.Note.Links;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    public class NoteLink : INoteLink
    {
        private readonly INoteLinksInternal _parent;
        private readonly string _caseNumber;
        private readonly IIncidentRecordReference _recordReference;
        /// <summary>
        /// Starting link type that CalculateLinkState maps to a state. For PendingNew, the
        /// resulting state also depends on the current records.
        /// </summary>
        private readonly NoteLinkType _initialLinkType;
        /// <summary>
        /// Form client id of the unsaved record this link was made for. It is used to find that
        /// record among those behind the case number.
        /// </summary>
        private readonly string _newFormClientId;

        private NoteLinkState _state;
        /// <summary>
        /// Set only when the state being removed was included in the DTO. UndoRemoveUnsafe reads
        /// it.
        /// </summary>
        private NoteLinkState? _undoRemoveState;

        private readonly ILogger<NoteLink> _logger;
        private readonly string _id;

        public event EventHandler LocalIncidentRecordIdentityChanged;

        public static NoteLink CreateLinked(INoteLinksInternal parent, string caseNumber,
                                            ILoggerFactory loggerFactory)
        {
            // The initializer sets the state directly after construction. Unlike the other public
            // constructors, this path skips InitializeLinkState and leaves IsPendingNew on the
            // reference untouched.
            return new NoteLink(parent, caseNumber, null, NoteLinkType.Linked, loggerFactory)
                   { _state = NoteLinkState.Linked };
        }

        public NoteLink(INoteLinksInternal parent, SavedNoteLink saved, ILoggerFactory loggerFactory)
            : this(parent, saved.CaseNumber, saved.NewFormClientId, saved.LinkType, loggerFactory, saved.Id)
        {
            // The state is recomputed from the saved link type, so a restored PendingNew link
            // re-checks the current records.
            InitializeLinkState();
        }

        public NoteLink(INoteLinksInternal parent, IIncidentRecord record, ILoggerFactory loggerFactory)
            : this(parent, record.CaseNumber, loggerFactory, null)
        {
            // An editable record already on the server becomes PendingLinked. An editable record
            // not yet on the server becomes PendingNew and keeps its form client id. Any other
            // record becomes PendingUnlinked.
            if (record is IEditableIncidentRecord editableRecord)
            {
                if (editableRecord.IsOnServer)
                {
                    _initialLinkType = NoteLinkType.PendingLinked;
                }
                else
                {
                    _initialLinkType = NoteLinkType.PendingNew;
                    _newFormClientId = editableRecord.FormClientId;
                }
            }
            else
            {
                _initialLinkType = NoteLinkType.PendingUnlinked;
            }

            InitializeLinkState();
        }

        private NoteLink(INoteLinksInternal parent, string caseNumber, string newFormClientId,
                         NoteLinkType initialLinkType, ILoggerFactory loggerFactory, string id = null)
            : this(parent, caseNumber, loggerFactory, id)
        {
            _newFormClientId = newFormClientId;
            _initialLinkType = initialLinkType;
        }

        private NoteLink(INoteLinksInternal parent, string caseNumber, ILoggerFactory loggerFactory, string id)
        {
            _parent = parent;
            _caseNumber = caseNumber;
            _logger = loggerFactory.CreateLogger<NoteLink>();
            // A null or empty id gets a fresh GUID, so links built from a record get a new
            // identity while saved links keep theirs.
            _id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
            // Each link holds its own reference from the parent and listens to its three events
            // until Dispose.
            _recordReference = parent.GetIncidentRecordReference(caseNumber);
            _recordReference.PrimaryIdentityChanged += OnRecordsPrimaryIdentityChanged;
            _recordReference.PrimaryStateChanged += OnRecordsPrimaryStateChanged;
            _recordReference.CollectionChanged += OnRecordsCollectionChanged;
        }

        public void InitializeLinkState()
        {
            lock (_parent.Lock)
            {
                _state = CalculateLinkState();
                // Marks the reference as pending-new only when the computed state maps back to the
                // PendingNew link type.
                _recordReference.IsPendingNew = _state.ToLinkType() == NoteLinkType.PendingNew;
            }
        }

        public NoteLinkState CalculateLinkState()
        {
            return _initialLinkType switch
            {
                NoteLinkType.PendingNew => CalculatePendingNewLinkState(),
                NoteLinkType.PendingLinked => NoteLinkState.PendingLinked,
                NoteLinkType.PendingUnlinked => NoteLinkState.PendingUnlinked,
                NoteLinkType.Linked => NoteLinkState.Linked,
                NoteLinkType.RemovedLinked => NoteLinkState.RemovedLinked,
                NoteLinkType.RemovedUnlinked => NoteLinkState.RemovedUnlinked,
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        /// <summary>
        /// Example: a link made for form client id A. If no record with A exists, it falls back to
        /// linking the existing record. If A exists but the primary record's id is B, it is a
        /// conflict. If A is primary and on the server, it is a match; otherwise it stays
        /// PendingNew.
        /// </summary>
        private NoteLinkState CalculatePendingNewLinkState()
        {
            if (NewIncidentRecord == null)
            {
                return NoteLinkState.PendingNewLinkExisting;
            }

            if (!IsNewRecordPrimary())
            {
                return NoteLinkState.PendingNewWithConflict;
            }

            if (IsNewRecordOnServer())
            {
                return NoteLinkState.PendingNewWithMatch;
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
        /// In a conflict, the note's own new record is the local one and the primary record is
        /// reported as conflicting. In every other state, the primary is local and there is no
        /// conflict.
        /// </summary>
        public IEditableIncidentRecord LocalIncidentRecord =>
            LinkState == NoteLinkState.PendingNewWithConflict ? NewIncidentRecord : PrimaryIncidentRecord;

        public IEditableIncidentRecord ConflictingIncidentRecord =>
            LinkState == NoteLinkState.PendingNewWithConflict ? PrimaryIncidentRecord : null;

        public bool IncludeInDto => LinkState.IncludeCaseNumberInDto();

        public bool HasPendingUpdate => LinkState.IsPendingUpdate();

        public bool IsRemoved => LinkState.IsRemoved();

        /// <summary>
        /// After an undo the state leaves RemovedLinked, so this turns false even though
        /// _undoRemoveState is not cleared.
        /// </summary>
        public bool CanUndoRemove => _undoRemoveState.HasValue && _state == NoteLinkState.RemovedLinked;

        private IEditableIncidentRecord PrimaryIncidentRecord => _recordReference.PrimaryRecord;

        private IEditableIncidentRecord NewIncidentRecord =>
            _recordReference.GetRecordByFormClientId(_newFormClientId);

        public SavedNoteLink ToSaved()
        {
            return new SavedNoteLink(CaseNumber, _newFormClientId, _state, _id);
        }

        public void UpdateFromServer(bool includedOnServer, INoteUpdateContext updateContext)
        {
            // Server inclusion confirms a pending link as Linked. A non-pending link that is
            // absent on the server becomes RemovedUnlinked and loses any undo state.
            if (includedOnServer && _state.IsPendingLink())
            {
                SetState(NoteLinkState.Linked, updateContext);
            }

            if (!includedOnServer && !_state.IsPendingLink())
            {
                _undoRemoveState = null;
                SetState(NoteLinkState.RemovedUnlinked, updateContext);
            }
        }

        public void Remove()
        {
            // Removal goes through EditLinkAndDeleteUnlinked on the parent, while the other edits
            // use EditLink.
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

        private void LinkConflictingRecordUnsafe(INoteUpdateContext updateContext)
        {
            NewIncidentRecord?.ConflictResolved();
            SetState(NoteLinkState.PendingNewLinkExisting, updateContext);
        }

        private void RemoveUnsafe(INoteUpdateContext updateContext)
        {
            // Only a state whose case number was in the DTO becomes RemovedLinked and is
            // remembered for undo. Every other state becomes RemovedUnlinked.
            var newState = _state.IncludeCaseNumberInDto() ? NoteLinkState.RemovedLinked : NoteLinkState.RemovedUnlinked;
            if (_state.IncludeCaseNumberInDto())
            {
                _undoRemoveState = _state;
            }

            SetState(newState, updateContext);
        }

        internal void UndoRemoveUnsafe(INoteUpdateContext context)
        {
            // Value throws InvalidOperationException when no undo state was saved, a case
            // CanUndoRemove reports beforehand.
            var stateBeforeRemove = _undoRemoveState.Value;
            // A remembered pending-link state is restored as is. Any other state, such as Linked,
            // comes back as PendingLinked.
            if (stateBeforeRemove.IsPendingLink())
            {
                SetState(stateBeforeRemove, context);
            }
            else
            {
                SetState(NoteLinkState.PendingLinked, context);
            }
        }

        private void OnRecordsCollectionChanged(object source, EventArgs args)
        {
            UpdateFromRecordChange();
        }

        private void OnRecordsPrimaryIdentityChanged(object source, EventArgs args)
        {
            // Identity changes leave the state alone and are only re-raised with this link as the
            // sender.
            LocalIncidentRecordIdentityChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnRecordsPrimaryStateChanged(object source, EventArgs args)
        {
            UpdateFromRecordChange();
        }

        private void UpdateFromRecordChange()
        {
            // Collection and primary-state changes both re-evaluate the state inside the parent's
            // EditLink.
            _parent.EditLink(UpdateFromRecordChange);
        }

        private void UpdateFromRecordChange(INoteUpdateContext context)
        {
            // Only PendingNew and PendingNewWithConflict react to record changes. A conflict falls
            // back to linking the existing record once no record matches the saved form client id.
            if (_state == NoteLinkState.PendingNew)
            {
                if (!IsNewRecordPrimary())
                {
                    SetState(NoteLinkState.PendingNewWithConflict, context);
                    return;
                }

                if (IsNewRecordOnServer())
                {
                    SetState(NoteLinkState.PendingNewWithMatch, context);
                    return;
                }
            }
            else if (_state == NoteLinkState.PendingNewWithConflict && NewIncidentRecord == null)
            {
                SetState(NoteLinkState.PendingNewLinkExisting, context);
            }
        }

        private void SetState(NoteLinkState newState, INoteUpdateContext context)
        {
            // The old values are captured before assignment so the comparisons and the log both
            // see the full transition.
            var oldDtoInclusion = _state.IncludeCaseNumberInDto();
            var oldLinkType = _state.ToLinkType();
            var oldState = _state;

            _state = newState;

            var newDtoInclusion = _state.IncludeCaseNumberInDto();
            var newLinkType = _state.ToLinkType();

            // The context hears of a change only when DTO inclusion flips, and of a pending-link
            // change only when the link type differs. Any other transition is only logged.
            if (oldDtoInclusion != newDtoInclusion)
            {
                context.RecordChange();
            }

            if (oldLinkType != newLinkType)
            {
                _recordReference.IsPendingNew = newLinkType == NoteLinkType.PendingNew;
                context.RecordPendingLinkChange();
            }

            _logger.LogInformation(
                "Changing NoteLinkState id={ID}, oldState={OldState}, newState={NewState}, oldLinkType={OldLinkType}, newLinkType={NewLinkType}, wasInDto={WasInDto}, isInDto={IsInDto}",
                _id, oldState, newState, oldLinkType, newLinkType, oldDtoInclusion, newDtoInclusion);
        }

        private bool IsNewRecordPrimary()
        {
            // The static Equals treats two nulls as equal, so a missing primary matches a null
            // form client id.
            return Equals(_newFormClientId, PrimaryIncidentRecord?.FormClientId);
        }

        private bool IsNewRecordOnServer()
        {
            // A missing new record counts as not on the server.
            return NewIncidentRecord?.IsOnServer ?? false;
        }

        public void Dispose()
        {
            _recordReference.PrimaryIdentityChanged -= OnRecordsPrimaryIdentityChanged;
            _recordReference.PrimaryStateChanged -= OnRecordsPrimaryStateChanged;
            _recordReference.CollectionChanged -= OnRecordsCollectionChanged;
            // Also disposes the reference that the constructor obtained from the parent.
            _recordReference.Dispose();
        }
    }
}
