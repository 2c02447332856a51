/*
 * Summarizes all links of one note: it builds a sorted NoteLinkViewModel per link, then derives a
 * combined display state, first-link summary text, counts, a sync indicator and the enabled state
 * of the manage-links command. Initialize subscribes to the note's link collection and its sync
 * summary, and both notifications are dispatched to the UI thread, where they rebuild the list or
 * only the sync indicator. Each rebuild destroys the previous link view models before creating new
 * ones through the view model factory. Destroy must be called to drop both subscriptions and the
 * remaining link view models.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Preferences;
using Pelravel.Responder.Infrastructure.Platform.DependencyInjection;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Validation;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.Services.Model.Note.Links;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords
{
    public class NoteLinkedRecordsViewModel : LoggingBaseViewModel, IParameterizedViewModel<INote>, INoteLinkedRecordsViewModel, ISyncStatusSummaryListener
    {
        private INote _note;
        private readonly IUiContext _uiContext;
        private readonly IIncidentRecordsService _incidentRecordsService;
        private List<NoteLinkViewModel> _links;
        private string _firstCaseNumber;
        private string _firstNature;
        private PendingLinkState _pendingLinkState;
        private SyncStatus _summarySyncIndicator;
        private ActionCommand _openLinkedRecordsDialogCommand;
        private string _statusSummary;
        private string _statusCount;
        private string _editorStatusCount;

        public NoteLinkedRecordsViewModel(ILogger<NoteLinkedRecordsViewModel> logger,
            IUiContext uiContext,
            IIncidentRecordsService incidentRecordsService) : base(logger)
        {
            _uiContext = uiContext;
            _incidentRecordsService = incidentRecordsService;
        }

        /// <summary>
        /// Hooking precedes the first refresh so no update after the initial build is missed.
        /// </summary>
        public void Initialize(INote note)
        {
            _note = note;
            HookLinks();
            RefreshLinks();
        }

        public List<NoteLinkViewModel> Links
        {
            get => _links;
            // HasLinks, ShowLinks and AddOrEditLabel all derive from the list, so they are raised
            // only when a different list is assigned.
            private set
            {
                if (SetProperty(ref _links, value))
                {
                    RaisePropertyChanged(nameof(HasLinks));
                    RaisePropertyChanged(nameof(ShowLinks));
                    RaisePropertyChanged(nameof(AddOrEditLabel));
                }
            }
        }

        private void LinksOnUpdated(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(RefreshLinks);
        }

        public SyncStatus SummarySyncIndicator
        {
            get => _summarySyncIndicator;
            private set => SetPropertyAndLog(ref _summarySyncIndicator, value);
        }

        public ActionCommand OpenLinkedRecordsDialogCommand
        {
            get { return _openLinkedRecordsDialogCommand ?? (_openLinkedRecordsDialogCommand = new ActionCommand(OpenLinkedRecordsDialog, CanOpenLinkedRecordDialog)); }
        }

        /// <summary>
        /// The dialog can open only if at least one link is not pending unlink; with no links or a
        /// null list it stays disabled.
        /// </summary>
        private bool CanOpenLinkedRecordDialog()
        {
            return _links != null && _links.Any(x => !(x.PendingLinkState == PendingLinkState.PendingUnlink));
        }

        private void OpenLinkedRecordsDialog()
        {
            using (BeginUserActionScope(UserAction.ManageLinkedRecords))
            {
                _uiContext.ShowRecordLinksDialog(_note);
            }
        }

        public string StatusSummary
        {
            get => _statusSummary;
            private set => SetProperty(ref _statusSummary, value);
        }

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

        public string EditorStatusCount
        {
            get => _editorStatusCount;
            private set => SetProperty(ref _editorStatusCount, value);
        }

        /// <summary>
        /// Picks call-for-service wording when the service handles that record type, and Edit or
        /// Add wording depending on whether any links exist.
        /// </summary>
        public bool HasLinks => _links != null && _links.Any();
        public string AddOrEditLabel
        {
            get
            {
                switch (_incidentRecordsService.SupportedIncidentRecordType)
                {
                    case IncidentRecordType.CallForService:
                        return (HasLinks) ? Resources.Notes_EditCFSLinks : Resources.Notes_AddCFSLinks;
                    default:
                        return (HasLinks) ? Resources.Notes_EditLinks : Resources.Notes_AddLinks;
                }                   
            }
        }
        /// <summary>
        /// Pending unlink keeps the section visible even after the last remaining link has been
        /// removed from the list.
        /// </summary>
        public bool ShowLinks => HasLinks || PendingLinkState == PendingLinkState.PendingUnlink;
        public bool HasConflicts => PendingLinkState == PendingLinkState.Conflicted;
        public PendingLinkState PendingLinkState
        {
            get => _pendingLinkState;
            private set
            {
                if (SetPropertyAndLog(ref _pendingLinkState, value))
                {
                    RaisePropertyChanged(nameof(ShowLinks));
                    RaisePropertyChanged(nameof(HasConflicts));
                }
            }
        }

        /// <summary>
        /// Refreshes right away so the new pending link shows without waiting for an update
        /// notification; with no link collection nothing is added.
        /// </summary>
        public void AddLink(Records.Services.Model.IncidentRecord.IIncidentRecord record)
        {
            _note.Links?.AddPendingLink(record);
            RefreshLinks();
        }

        /// <summary>
        /// The old view models are destroyed before the rebuild, and the summary, state and command
        /// steps below all read the new _links, so they must follow the assignment. When the note
        /// has no link collection, Links becomes null and every derived value falls back to its
        /// empty case.
        /// </summary>
        private void RefreshLinks()
        {
            DestroyLinks();

            Links = _note.Links?.Values.ToNonNull().Select(CreateLink).OrderBy(x => x).ToList();
            CreateStatusSummary();
            CalculatePendingLinkState();
            CalculateSummarySyncIndicatorUnsafe();
            OpenLinkedRecordsDialogCommand.RaiseCanExecuteChanged();
        }

        public void OnSyncStatusChanged(ISyncStatusSummary item)
        {
            _uiContext.DispatchService.InvokeAsync(CalculateSummarySyncIndicatorUnsafe);
        }

        private void CalculateSummarySyncIndicatorUnsafe()
        {
            // Reports AllSynced when the note, its links or their sync summary is absent.
            SummarySyncIndicator = _note?.Links?.SyncSummary?.SyncStatus ?? SyncStatus.AllSynced;
        }

        /// <summary>
        /// Takes the highest PendingLinkState among the links, so the result depends on the numeric
        /// order of that enum's members; an empty or null list counts as Linked. If the note has
        /// removed links while that result is Linked, PendingUnlink is reported instead. For
        /// example, after removing the only link the list is empty, the state would be Linked, and
        /// the removed link turns it into PendingUnlink so ShowLinks stays true.
        /// </summary>
        private void CalculatePendingLinkState()
        {
            var hasRemovedLinks = _note?.Links != null && _note.Links.HasRemovedLinks;
            var state = (_links != null && _links.Any()) ? _links.Max(x => x.PendingLinkState) : PendingLinkState.Linked;

            if (hasRemovedLinks && state == PendingLinkState.Linked)
            {
                PendingLinkState = PendingLinkState.PendingUnlink;
            }
            else
            {
                PendingLinkState = state;
            }
        }

        /// <summary>
        /// Uses the first link in sorted order that is not conflicted; if every link is conflicted
        /// or there are none, the three summary fields are cleared.
        /// </summary>
        private void CreateStatusSummary()
        {
            var firstNoConflictLink = _links?.FirstOrDefault(x => !x.IsConflicted);
 
            if (firstNoConflictLink != null)
            {
                FirstCaseNumber = firstNoConflictLink.CaseNumber;
                FirstNature = firstNoConflictLink.EditableIncidentRecord?.Nature;
                StatusSummary = firstNoConflictLink.Summary;
            }
            else
            {
                StatusSummary = null;
                FirstCaseNumber = null;
                FirstNature = null;
            }

            // StatusCount is the total, and EditorStatusCount formats the count of links beyond
            // the first: three links pass 2 to the format string, while one link or none gives
            // null.
            StatusCount = (_links?.Count > 0) ? _links.Count.ToString() : null;
            EditorStatusCount = (_links?.Count > 1) ? string.Format(Resources.Records_FormatStatusCount, _links.Count - 1) : null;
        }

        private NoteLinkViewModel CreateLink(INoteLink link)
        {
            return _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteLinkViewModel, INoteLink>(link);
        }

        private void DestroyLinks()
        {
            Links?.ForEach(x => x.Destroy());
        }

        /// <summary>
        /// Registers this object as a sync status listener and subscribes to Updated; both rely on
        /// the note's Links being non-null and on its SyncSummary being set.
        /// </summary>
        private void HookLinks()
        {
            if (_note.Links != null)
            {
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

        /// <summary>
        /// Removes both subscriptions before destroying the link view models, so an update arriving
        /// after this point has no handler left to trigger a rebuild.
        /// </summary>
        public void Destroy()
        {
            UnHookLinks();
            DestroyLinks();
        }
    }
}
