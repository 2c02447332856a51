/*
 * Builds the note's linked-record summary from the note's link collection. Initialize stores the
 * note, subscribes to the collection's Updated event and its sync summary, then calls
 * RefreshLinks. RefreshLinks destroys the previous link view models, builds and sorts new ones,
 * and recomputes the summary text, counts, overall pending state, sync indicator and the dialog
 * command's enabled state. Updates from the collection or the sync summary are queued on the UI
 * dispatcher before recomputing. Destroy must be called to unsubscribe and release the child view
 * models, and NoteLinkUtil maps link states to display states, edit permission and sort rank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Model.Note.Links;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords
{
    public class NoteLinkedRecordsViewModel : BaseLoggingViewModel, IParameterizedViewModel<INote>, INoteLinkedRecordsViewModel, IDestructible, ISyncStatusSummaryListener
    {
        /// <summary>
        /// The note whose Links collection drives every value here. It is set in Initialize, which
        /// must run before any other member reads it.
        /// </summary>
        private INote _note;
        private readonly IIncidentRecordsService _incidentRecordsService;

        /// <summary>
        /// Replaced as a whole on every refresh rather than updated in place. It is null when the
        /// note has no link collection.
        /// </summary>
        private List<NoteLinkViewModel> _links;

        private string _firstCaseNumber;

        private string _firstNature;

        private PendingLinkState _pendingLinkState;

        private SyncStatus _summarySyncIndicator;

        private LoggingActionCommand _openLinkedRecordsDialogCommand;

        public NoteLinkedRecordsViewModel(
            ILogger<NoteLinkedRecordsViewModel> logger,
            IUiContext uiContext,
            IIncidentRecordsService incidentRecordsService) : base(logger, uiContext)
        {
            _incidentRecordsService = incidentRecordsService;
        }

        public void Initialize(INote note)
        {
            _note = note;

            // Subscribes before the first refresh, so later collection and sync changes lead to a
            // rebuild.
            HookLinks();

            RefreshLinks();
        }

        public List<NoteLinkViewModel> Links
        {
            get { return _links; }
            private set
            {
                // HasLinks, ShowLinks and AddOrEditLabel all derive from this list, so they are
                // re-announced only when the list reference actually changes.
                if (SetProperty(ref _links, value))
                {
                    RaisePropertyChanged(nameof(HasLinks));
                    RaisePropertyChanged(nameof(ShowLinks));
                    RaisePropertyChanged(nameof(AddOrEditLabel));
                }
            }
        }

        public SyncStatus SummarySyncIndicator
        {
            get => _summarySyncIndicator;
            private set => SetPropertyAndLog(ref _summarySyncIndicator, value);
        }

        /// <summary>
        /// Created lazily on first access. RefreshLinks raises CanExecuteChanged only once the
        /// command exists.
        /// </summary>
        public ICommand OpenLinkedRecordsDialogCommand => _openLinkedRecordsDialogCommand ??= CreateCommand(
            UserAction.Notes_OpenLinkedRecordsDialog,
            OpenLinkedRecordsDialog,
            CanOpenLinkedRecordDialog);

        /// <summary>
        /// Enabled when at least one link is not waiting to be removed. With no links, or with
        /// every link pending unlink, the dialog cannot open.
        /// </summary>
        private bool CanOpenLinkedRecordDialog() => _links?.Any(x => x.PendingLinkState != PendingLinkState.PendingUnlink) == true;

        private void OpenLinkedRecordsDialog()
        {
            using (_logger.BeginUserActionScope(UserAction.IncidentRecords_OpenLinkedRecordsDialog, s => s.Note(_note)))
            {
                _uiContext.ShowRecordLinksDialog(_note, "WorkspaceRegion");
            }
        }

        public string StatusSummary
        {
            get => _statusSummary;
            private set => SetProperty(ref _statusSummary, value);
        }
        private string _statusSummary;

        public string FirstCaseNumber
        {
            get => _firstCaseNumber;
            private set => SetProperty(ref _firstCaseNumber, value);
        }

        public string FirstNature
        {
            get => _firstNature;
            private set => SetProperty(ref _firstNature, value);
        }

        public string StatusCount
        {
            get => _statusCount;
            private set => SetProperty(ref _statusCount, value);
        }
        private string _statusCount;

        public string EditorStatusCount
        {
            get => _editorStatusCount;
            private set => SetProperty(ref _editorStatusCount, value);
        }
        private string _editorStatusCount;

        public bool HasLinks => _links?.Any() == true;
        /// <summary>
        /// The Cfs label type selects the CFS wording, and any other label type gets the generic
        /// wording. Within each pair, HasLinks chooses between edit and add.
        /// </summary>
        public string AddOrEditLabel => _incidentRecordsService.FormIncidentInfo.LabelType switch
        {
            Core.Configuration.Models.Agency.Forms.Info.Incident.IncidentLabelType.CallForService => HasLinks ? Resources.Notes_EditCFSLinks : Resources.Notes_AddCFSLinks,
            _ => HasLinks ? Resources.Notes_EditLinks : Resources.Notes_AddLinks
        };

        /// <summary>
        /// Also true when the overall state is PendingUnlink, even if the list is empty.
        /// </summary>
        public bool ShowLinks => HasLinks || PendingLinkState == PendingLinkState.PendingUnlink;

        public bool HasConflicts => PendingLinkState == PendingLinkState.Conflicted;

        public PendingLinkState PendingLinkState
        {
            get => _pendingLinkState;
            private set
            {
                // ShowLinks and HasConflicts depend on this state, so they are re-raised only on
                // an actual change.
                if (SetPropertyAndLog(ref _pendingLinkState, value))
                {
                    RaisePropertyChanged(nameof(ShowLinks));
                    RaisePropertyChanged(nameof(HasConflicts));
                }
            }
        }

        private void LinksOnUpdated(object sender, EventArgs e)
        {
            // Updated may fire off the UI thread, so the rebuild is queued on the dispatcher and
            // not awaited.
            _ = _uiContext.DispatchService.InvokeAsync(RefreshLinks);
        }

        public void AddLink(Services.Records.Model.IncidentRecord.IIncidentRecord record)
        {
            // Has no effect on the collection when the note has no Links, but the view is rebuilt
            // either way.
            _note.Links?.AddPendingLink(record);
            RefreshLinks();
        }

        private void RefreshLinks()
        {
            // Old child view models are destroyed before the list is replaced, which releases
            // their incident-record view models.
            DestroyLinks();
            // Null entries are dropped. OrderBy uses NoteLinkViewModel.CompareTo, so conflicts
            // come first, then pending links, then pending unlinks, then linked records, and each
            // group is ordered by case number.
            Links = _note.Links?.Values.ToNonNull().Select(CreateLink).OrderBy(x => x).ToList();
            // The three calculations below read the new _links, so they must follow its
            // assignment.
            CreateStatusSummary();
            CalculatePendingLinkState();
            CalculateSummarySyncIndicatorUnsafe();
            _openLinkedRecordsDialogCommand?.RaiseCanExecuteChanged();
        }

        public void OnSyncStatusChanged(ISyncStatusSummary item)
        {
            // The sync summary may notify off the UI thread, so only the indicator recalculation
            // is dispatched.
            _ = _uiContext.DispatchService.InvokeAsync(CalculateSummarySyncIndicatorUnsafe);
        }

        // This must only be called on the UI thread as it affects the UI.
        private void CalculateSummarySyncIndicatorUnsafe()
        {
            // Falls back to the default SyncStatus when there is no note, no link collection or no
            // sync summary.
            SummarySyncIndicator = _note?.Links?.SyncSummary?.SyncStatus ?? default;
        }

        private void CalculatePendingLinkState()
        {
            var pendingUnlink = _note?.Links != null && _note.Links.HasRemovedLinks;
            // Takes the highest underlying PendingLinkState value across the links, or zero when
            // there are none. Which state wins therefore depends on the enum's declared values.
            var pendingState = _links?.Any() == true ? _links.Max(x => x.PendingLinkState) : 0;

            // Removals tracked by the collection raise the overall state to PendingUnlink only
            // when the listed links contribute nothing beyond the default value.
            if (pendingUnlink && pendingState == default)
            {
                PendingLinkState = PendingLinkState.PendingUnlink;
                return;
            }

            PendingLinkState = pendingState;
        }

        private void CreateStatusSummary()
        {
            // If links contains a valid link, use that for the summary otherwise show nothing.
            var link = _links?.FirstOrDefault(x => !x.IsConflicted);
            if (link != null)
            {
                FirstCaseNumber = link.CaseNumber;
                FirstNature = link.EditableIncidentRecord?.Nature;
                StatusSummary = link.Summary;
            }
            else
            {
                StatusSummary = null;
                FirstCaseNumber = null;
                FirstNature = null;
            }

            // Added or more count.
            StatusCount = _links?.Count > 0 ? _links.Count.ToString() : null;
            // Counts the links beyond the first one shown. Three links format
            // Records_FormatStatusCount with 2, and a single link gives null.
            EditorStatusCount = _links?.Count > 1 ? string.Format(Resources.Records_FormatStatusCount, _links.Count - 1) : null;
        }

        private NoteLinkViewModel CreateLink(INoteLink link) => _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteLinkViewModel, INoteLink>(link);

        private void DestroyLinks()
        {
            Links?.ForEach(x => x.Destroy());
        }

        private void HookLinks()
        {
            if (_note.Links != null)
            {
                // These subscriptions pair with UnHookLinks, which relies on _note still holding
                // the same collection at Destroy.
                _note.Links.SyncSummary.RegisterForStateChange(this);
                _note.Links.Updated += LinksOnUpdated;
            }
        }

        private void UnHookLinks()
        {
            if (_note.Links != null)
            {
                _note.Links.SyncSummary.UnRegisterForStateChange(this);
                _note.Links.Updated -= LinksOnUpdated;
            }
        }

        public void Destroy()
        {
            // Unsubscribes first, then destroys the children; the Links list itself is left
            // assigned.
            UnHookLinks();
            DestroyLinks();
        }
    }

    public static class NoteLinkUtil
    {
        /// <summary>
        /// Reduces the detailed link state to the four states the view shows. Every pending state
        /// counts as a pending link, removed and orphaned links as pending unlinks, and an unlisted
        /// state throws.
        /// </summary>
        public static PendingLinkState CalculatePendingLinkState(this INoteLink link) => link.LinkState switch
        {
            NoteLinkState.PendingNew => PendingLinkState.PendingLink,
            NoteLinkState.Conflicted => PendingLinkState.Conflicted,
            NoteLinkState.PendingNewOnServer => PendingLinkState.PendingLink,
            NoteLinkState.PendingNewOrphan => PendingLinkState.PendingLink,
            NoteLinkState.PendingOnServer => PendingLinkState.PendingLink,
            NoteLinkState.PendingOrphan => PendingLinkState.PendingLink,
            NoteLinkState.Linked => PendingLinkState.Linked,
            NoteLinkState.Removed => PendingLinkState.PendingUnlink,
            NoteLinkState.Orphan => PendingLinkState.PendingUnlink,
            _ => throw new ArgumentOutOfRangeException()
        };

        /// <summary>
        /// Editing needs a local record with read permission and a settled or conflicting state.
        /// A new local record, its orphaned form and removal states are read-only, and a null link
        /// gives false.
        /// </summary>
        public static bool CalculateCanEdit(this INoteLink link) => link?.LocalIncidentRecord != null && link.LocalIncidentRecord.HasReadPermissions && link.LinkState switch
        {
            NoteLinkState.PendingNew => false,
            NoteLinkState.Removed => false,
            NoteLinkState.Conflicted => true,
            NoteLinkState.PendingNewOrphan => false,
            NoteLinkState.PendingOnServer => true,
            NoteLinkState.PendingOrphan => true,
            NoteLinkState.PendingNewOnServer => true,
            NoteLinkState.Linked => true,
            NoteLinkState.Orphan => false,
            _ => throw new ArgumentOutOfRangeException()
        };

        /// <summary>
        /// Ranks display states for sorting, with conflicts first and linked records last. Any
        /// other value throws.
        /// </summary>
        public static int CalculateViewSortOrder(this PendingLinkState state) => state switch
        {
            PendingLinkState.Conflicted => 0,
            PendingLinkState.PendingLink => 1,
            PendingLinkState.PendingUnlink => 2,
            PendingLinkState.Linked => 3,
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
