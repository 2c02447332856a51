/*
 * Wraps one note link for display. Initialize captures the case number and builds an action, then
 * RefreshLink derives the display state, sort rank and edit flag from the link, replaces the local
 * and conflicting incident-record view models, and rebuilds the remove or undo-remove action. A
 * new editable record rebuilds the wrapped IncidentRecordViewModel, whose value updates re-raise
 * Summary on the UI thread. CompareTo orders instances by sort rank, then by case number, and the
 * parent list's sorting relies on this. Destroy releases both incident-record view models.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.Note.Links;
using Pelravel.Responder.App.ViewModels.Records.IncidentRecord;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords
{
    public class NoteLinkViewModel : BaseEditableNoteLinkViewModel, IParameterizedViewModel<INoteLink>, IComparable
    {
        /// <summary>
        /// Kept so Copy can construct a sibling instance with the same logger.
        /// </summary>
        private readonly ILogger<NoteLinkViewModel> _noteLinkLogger;

        private readonly IIncidentRecordsService _incidentRecordsService;

        private PendingLinkState _pendingLinkState;

        private int _sortOrder;

        private bool _canEdit;

        private ActionViewModel _action;

        public NoteLinkViewModel(
            ILogger<NoteLinkViewModel> logger,
            IUiContext uiContext,
            IIncidentRecordsService incidentRecordsService) : base(logger, uiContext)
        {
            _noteLinkLogger = logger;
            _incidentRecordsService = incidentRecordsService;
        }

        public void Initialize(INoteLink noteLink)
        {
            // CaseNumber is taken only here and is never updated by RefreshLink.
            CaseNumber = noteLink.CaseNumber;
            // NoteLink is still null at this point, so this first action is always Remove.
            // RefreshLink then rebuilds it from the real link.
            Action = CreateAction();
            RefreshLink(noteLink);
        }

        public string CaseNumber { get; private set; }

        public ActionViewModel Action
        {
            get => _action;
            private set => SetProperty(ref _action, value);
        }

        public INoteLink NoteLink { get; private set; }

        public PendingLinkState PendingLinkState
        {
            get => _pendingLinkState;
            private set => SetProperty(ref _pendingLinkState, value);
        }

        public int SortOrder
        {
            get => _sortOrder;
            private set => SetProperty(ref _sortOrder, value);
        }

        public bool CanEdit
        {
            get => _canEdit;
            private set => SetProperty(ref _canEdit, value);
        }

        public IncidentRecordViewModel IncidentRecord
        {
            get => _incidentRecord;
            private set => SetProperty(ref _incidentRecord, value);
        }
        private IncidentRecordViewModel _incidentRecord;

        public IncidentRecordViewModel ConflictingIncidentRecord
        {
            get => _conflictingIncidentRecord;
            private set => SetProperty(ref _conflictingIncidentRecord, value);
        }
        private IncidentRecordViewModel _conflictingIncidentRecord;

        public bool IsConflicted => PendingLinkState == PendingLinkState.Conflicted;

        /// <summary>
        /// Shows the bare case number when there is no record or its nature is blank. Otherwise
        /// both values are formatted through Notes_IncidentRecordSummary.
        /// </summary>
        public string Summary => EditableIncidentRecord != null && !string.IsNullOrWhiteSpace(EditableIncidentRecord.Nature)
            ? string.Format(Resources.Notes_IncidentRecordSummary, CaseNumber, EditableIncidentRecord.Nature)
            : CaseNumber;

        /// <summary>
        /// Can be called again with a newer link. SortOrder is computed from PendingLinkState, so
        /// the order of these steps matters.
        /// </summary>
        public void RefreshLink(INoteLink noteLink)
        {
            NoteLink = noteLink;

            PendingLinkState = NoteLink.CalculatePendingLinkState();
            SortOrder = PendingLinkState.CalculateViewSortOrder();
            CanEdit = NoteLink.CalculateCanEdit();

            EditableIncidentRecord = NoteLink.LocalIncidentRecord;
            UpdateConflictingIncidentRecord(NoteLink.ConflictingIncidentRecord);

            RaiseSummaryChanged();
            RaiseActionChanges();
        }

        /// <summary>
        /// Rebuilds the wrapped incident-record view model whenever the base class reports a new
        /// editable record.
        /// </summary>
        protected override void OnEditableIncidentRecordChanged()
        {
            base.OnEditableIncidentRecordChanged();
            CreateIncidentRecord();
        }

        /// <summary>
        /// Chooses undo-remove when the link can currently undo a removal, and remove otherwise.
        /// The label is fixed when the action is built, so it is rebuilt on each refresh.
        /// </summary>
        private ActionViewModel CreateAction() =>
            CanUndoRemove()
                ? new ActionViewModel(Resources.Notes_UndoRemoveLink, CreateCommand(UserAction.Notes_UndoRemoveLink, UndoRemove, CanUndoRemove))
                : new ActionViewModel(Resources.Notes_RemoveLink, CreateCommand(UserAction.Notes_RemoveLink, UnlinkNote, CanUnlinkNote));

        private void CreateIncidentRecord()
        {
            // The previous view model is unsubscribed and destroyed first, so at most one
            // ValuesUpdated handler stays attached.
            DestroyCurrentIncidentRecord();
            if (EditableIncidentRecord != null)
            {
                IncidentRecord = new IncidentRecordViewModel(_uiContext.LoggerFactory.CreateLogger<IncidentRecordViewModel>(), EditableIncidentRecord, _uiContext, _incidentRecordsService.IncidentRecordFormLabel);
                IncidentRecord.ValuesUpdated += IncidentRecordOnValuesUpdated;
            }
        }

        private void UpdateConflictingIncidentRecord(IEditableIncidentRecord conflictingRecord)
        {
            // Compares with the record the existing view model wraps, so an unchanged conflicting
            // record keeps its view model. A changed record or null destroys it.
            if (!Equals(conflictingRecord, ConflictingIncidentRecord?.IncidentRecord))
            {
                DestroyConflictingIncidentRecord();
                if (conflictingRecord != null)
                {
                    ConflictingIncidentRecord = new IncidentRecordViewModel(_uiContext.LoggerFactory.CreateLogger<IncidentRecordViewModel>(), conflictingRecord, _uiContext, _incidentRecordsService.IncidentRecordFormLabel);
                }
            }
        }

        private void DestroyCurrentIncidentRecord()
        {
            if (IncidentRecord != null)
            {
                IncidentRecord.ValuesUpdated -= IncidentRecordOnValuesUpdated;
                IncidentRecord.Destroy();
                IncidentRecord = null;
            }
        }

        private void DestroyConflictingIncidentRecord()
        {
            if (ConflictingIncidentRecord != null)
            {
                ConflictingIncidentRecord.Destroy();
                ConflictingIncidentRecord = null;
            }
        }

        private void IncidentRecordOnValuesUpdated(object sender, EventArgs e)
        {
            // Value changes may arrive off the UI thread. Only Summary is re-raised, through the
            // dispatcher and without awaiting.
            _ = _uiContext.DispatchService.InvokeAsync(RaiseSummaryChanged);
        }

        private void RaiseSummaryChanged()
        {
            RaisePropertyChanged(nameof(Summary));
        }

        private void RaiseActionChanges()
        {
            Action = CreateAction();
            Action.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Refuses removal while no link is set or the link already awaits unlinking.
        /// </summary>
        private bool CanUnlinkNote() => NoteLink != null && PendingLinkState != PendingLinkState.PendingUnlink;

        public override void UnlinkNote()
        {
            using var _ = BeginUserActionScope(UserAction.IncidentRecords_UnlinkNote);

            // The guard is repeated because the method is public and can be called without going
            // through the command.
            if (!CanUnlinkNote()) return;

            base.UnlinkNote();
            NoteLink?.Remove();
        }

        private bool CanUndoRemove() => NoteLink?.CanUndoRemove == true;

        public void UndoRemove()
        {
            using var _ = BeginUserActionScope(UserAction.IncidentRecords_UndoUnlinkNote);

            if (!CanUndoRemove()) return;

            NoteLink.UndoRemove();
        }

        public void LinkConflictingRecord()
        {
            using var _ = BeginUserActionScope(UserAction.IncidentRecords_LinkToConflictingIncidentRecord);

            // Does not check the link's state first and does nothing when no link is set.
            NoteLink?.LinkConflictingRecord();
        }

        /// <summary>
        /// Builds a new instance on the same link with the same dependencies. It owns its own
        /// incident-record view models and must be destroyed separately.
        /// </summary>
        public NoteLinkViewModel Copy()
        {
            var copy = new NoteLinkViewModel(_noteLinkLogger, _uiContext, _incidentRecordsService);
            copy.Initialize(NoteLink);
            return copy;
        }

        public override void Destroy()
        {
            base.Destroy();
            DestroyCurrentIncidentRecord();
            DestroyConflictingIncidentRecord();
        }

        public int CompareTo(object obj)
        {
            if (obj is NoteLinkViewModel linkViewModel)
            {
                // Lower SortOrder sorts first, and ties fall back to a current-culture comparison
                // of case numbers. For example, a Conflicted link (rank 0) precedes a Linked one
                // (rank 3) whatever their case numbers.
                return linkViewModel.SortOrder == _sortOrder
                    ? string.Compare(CaseNumber, linkViewModel.CaseNumber, StringComparison.CurrentCulture)
                    : _sortOrder.CompareTo(linkViewModel.SortOrder);
            }

            // Against any other object this instance always reports that it sorts first.
            return -1;
        }
    }
}
