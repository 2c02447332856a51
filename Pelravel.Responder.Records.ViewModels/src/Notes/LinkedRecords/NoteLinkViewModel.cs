/*
 * Wraps one note link for display: it holds the link's display state, sort rank and edit flag, a
 * child view model for the local incident record, another for any conflicting record, and a single
 * overflow menu action. Initialize must run once with the link, and RefreshLink then recomputes
 * everything whenever the link changes, replacing the child view models when their records change.
 * User actions (remove, undo remove, link the conflicting record) are forwarded to the INoteLink
 * inside logged user-action scopes. Instances compare by sort rank and then by case number, which
 * is how the owning list orders them. Destroy releases both child view models and the event
 * subscription.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Preferences;
using Pelravel.Responder.Infrastructure.Platform.DependencyInjection;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Validation;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Model.Note.Links;
using Pelravel.Responder.Records.ViewModels.IncidentRecord;
using Pelravel.Responder.Records.ViewModels.Properties;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords
{
    public class NoteLinkViewModel : BaseEditableNoteLinkViewModel, IParameterizedViewModel<INoteLink>, IComparable
    {
        private readonly ILogger<NoteLinkViewModel> _noteLinkLogger;
        private readonly IUiContext _uiContext;
        private readonly IIncidentRecordsService _incidentRecordsService;
        private IncidentRecordViewModel _incidentRecord;
        private IncidentRecordViewModel _conflictingIncidentRecord;

        private PendingLinkState _pendingLinkState;
        private int _sortOrder;
        private bool _canEdit;
        private readonly bool _isCallForService;
        private List<OverflowActionViewModel> _overflowActions;

        public NoteLinkViewModel(ILogger<NoteLinkViewModel> logger,
            IUiContext uiContext,
            IIncidentRecordsService incidentRecordsService) : base(logger)
        {
            _noteLinkLogger = logger;
            _uiContext = uiContext;
            _incidentRecordsService = incidentRecordsService;
            // Read once here and passed to each local record view model created later; the
            // conflicting record view model always gets false instead.
            _isCallForService = (incidentRecordsService.SupportedIncidentRecordType == IncidentRecordType.CallForService);
        }

        /// <summary>
        /// OverflowActions is built here while NoteLink is still unset on a new instance, so
        /// CanUndoRemove is false and it holds the remove action; RefreshLink then rebuilds it
        /// against the real link.
        /// </summary>
        public void Initialize(INoteLink noteLink)
        {
            CaseNumber = noteLink.CaseNumber;
            OverflowActions = CreateOverflowActions();

            RefreshLink(noteLink);
        }

        public string CaseNumber { get; private set; }

        public List<OverflowActionViewModel> OverflowActions
        {
            get => _overflowActions;
            private set => SetProperty(ref _overflowActions, value);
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
        
        public IncidentRecordViewModel ConflictingIncidentRecord
        {
            get => _conflictingIncidentRecord;
            private set => SetProperty(ref _conflictingIncidentRecord, value);
        }

        public bool IsConflicted => PendingLinkState == PendingLinkState.Conflicted;

        /// <summary>
        /// Formats case number and nature through a resource string when the editable record has a
        /// nature that is not blank; otherwise only the case number, and a null CaseNumber gives
        /// null.
        /// </summary>
        public string Summary
        {
            get
            {
                return (EditableIncidentRecord != null && !string.IsNullOrWhiteSpace(EditableIncidentRecord.Nature)) 
                    ? string.Format(Resources.Notes_IncidentRecordSummary, CaseNumber, EditableIncidentRecord.Nature) 
                    : CaseNumber;
            }
        }

        /// <summary>
        /// Order matters: the sort rank is derived from the newly computed PendingLinkState, and
        /// the summary and overflow actions are raised only after EditableIncidentRecord and the
        /// conflicting record have been updated.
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
            RaiseOverflowActionChanges();
        }

        /// <summary>
        /// Builds a fresh IncidentRecord view model for the new editable record, tearing down the
        /// old one first.
        /// </summary>
        protected override void OnEditableIncidentRecordChanged()
        {
            base.OnEditableIncidentRecordChanged();
            CreateIncidentRecord();
        }

        /// <summary>
        /// The list always has exactly one entry: undo remove when the link reports it can be
        /// undone, otherwise remove. Each action keeps its can-execute predicate so the command can
        /// be re-queried later.
        /// </summary>
        private List<OverflowActionViewModel> CreateOverflowActions()
        {
            var actions = new List<OverflowActionViewModel>();
            if (CanUndoRemove())
            {
                actions.Add(new OverflowActionViewModel(Resources.Notes_UndoRemoveLink, UndoRemove, CanUndoRemove));
            }
            else
            {
                actions.Add(new OverflowActionViewModel(Resources.Notes_RemoveLink, UnlinkNote, CanUnlinkNote));
            }
            return actions;
        }
        
        /// <summary>
        /// The ValuesUpdated subscription keeps Summary current when the record's nature changes;
        /// DestroyCurrentIncidentRecord removes it before the view model is discarded.
        /// </summary>
        private void CreateIncidentRecord()
        {
            DestroyCurrentIncidentRecord();
            if (EditableIncidentRecord != null)
            {
                IncidentRecord = new IncidentRecordViewModel(_logger, EditableIncidentRecord, _uiContext, _isCallForService);
                IncidentRecord.ValuesUpdated += IncidentRecordOnValuesUpdated;
            }
        }

        /// <summary>
        /// Rebuilds only when the incoming record differs from the one the current conflicting view
        /// model holds, so repeated refreshes with the same record keep the existing view model; a
        /// null record just clears it.
        /// </summary>
        private void UpdateConflictingIncidentRecord(IEditableIncidentRecord conflictingRecord)
        {
            if (!Equals(conflictingRecord, ConflictingIncidentRecord?.IncidentRecord))
            {
                DestroyConflictingIncidentRecord();

                if (conflictingRecord != null)
                {
                    ConflictingIncidentRecord = new IncidentRecordViewModel(_logger, conflictingRecord, _uiContext, false);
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

        /// <summary>
        /// The event may arrive off the UI thread, so the property change is posted through the
        /// dispatcher.
        /// </summary>
        private void IncidentRecordOnValuesUpdated(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(RaiseSummaryChanged);
        }

        private void RaiseSummaryChanged()
        {
            RaisePropertyChanged(nameof(Summary));
        }
        
        /// <summary>
        /// A new list is assigned on every refresh because the single action can switch between
        /// remove and undo remove as the link state changes.
        /// </summary>
        private void RaiseOverflowActionChanges()
        {
            OverflowActions = CreateOverflowActions();
            OverflowActions?.ForEach(x => x.Command.RaiseCanExecuteChanged());
        }
        
        /// <summary>
        /// Removal is refused while the link is unset or already pending unlink, so a second remove
        /// request does nothing.
        /// </summary>
        private bool CanUnlinkNote()
        {
            return (NoteLink != null && (PendingLinkState != PendingLinkState.PendingUnlink));
        }

        /// <summary>
        /// The base class runs its own unlink step first, and only then is the link itself marked
        /// removed.
        /// </summary>
        public override void UnlinkNote()
        {
            using (BeginUserActionScope(UserAction.RemoveIncidentRecordLink))
            {
                if (CanUnlinkNote())
                {
                    base.UnlinkNote();
                    NoteLink?.Remove();
                }
            }
        }
        
        private bool CanUndoRemove()
        {
            return NoteLink is { CanUndoRemove: true };
        }

        public void UndoRemove()
        {
            using (BeginUserActionScope(UserAction.UndoRemoveIncidentRecordLink))
            {
                if (CanUndoRemove())
                {
                    NoteLink.UndoRemove();
                }
            }
        }
        
        /// <summary>
        /// Unlike remove and undo remove, this has no can-execute check; it only needs the link to
        /// be set.
        /// </summary>
        public void LinkConflictingRecord()
        {
            using (BeginUserActionScope(UserAction.LinkConflictingIncidentRecord))
            {
                NoteLink?.LinkConflictingRecord();
            }
        }

        /// <summary>
        /// The copy is initialized from the same INoteLink and so builds its own child view models
        /// and actions rather than sharing this instance's.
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

        /// <summary>
        /// Orders by SortOrder first, then by CaseNumber with the current culture. For example, a
        /// Conflicted link (rank 0) comes before a Linked one (rank 3), and two Linked links with
        /// case numbers B and A compare so that A comes first. Any other object makes this instance
        /// sort first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is NoteLinkViewModel viewModel)
            {
                if (viewModel.SortOrder == _sortOrder)
                {
                    return string.Compare(CaseNumber, viewModel.CaseNumber, StringComparison.CurrentCulture);
                }
                else
                {
                    return _sortOrder.CompareTo(viewModel.SortOrder);
                }
            }
            return -1;
        }
    }
}
