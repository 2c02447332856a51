/*
 * Drives a dialog that lists the records linked to a note. The note arrives as the "Note"
 * navigation parameter. Its Links collection is watched, and each update is reconciled into link
 * view models keyed by case number. The view sorts live by sort order and then by case number, and
 * groups by pending link state only while some link is pending. Choosing a link opens the
 * linked-record editor or the form's expanded view, depending on the service's supported record
 * type. Destroy detaches from the note and destroys every link view model.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.Services.Model.Note.Links;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords
{
    public class ViewLinkedRecordsViewModel : BaseLinkedRecordViewModel
    {
        private readonly IUiContext _uiContext;
        private readonly IIncidentRecordsService _incidentRecordsService;
        private readonly OrderedObservableCollection<NoteLinkViewModel> _noteLinks;
        private readonly ICollectionView _noteLinksCollectionView;
        private ActionCommand<NoteLinkViewModel> _chooseRecordCommand;
        private ActionCommand _closeDialogCommand;
        private ActionCommand _addLinkCommand;
        private INote _note;
        private bool _noLinks;

        public ViewLinkedRecordsViewModel(IUiContext uiContext, IIncidentRecordsService incidentRecordsService)
        {
            _uiContext = uiContext;
            _incidentRecordsService = incidentRecordsService;
            // CallForService gets its own title; every other record type shares the incident
            // records title.
            Title = _incidentRecordsService.SupportedIncidentRecordType == IncidentRecordType.CallForService
                        ? Resources.Notes_LinkedCallForServicesTitle
                        : Resources.Notes_LinkedIncidentRecordsTitle;
            // The collection is built with case number as its key selector, the same key that
            // RefreshLinks reconciles on.
            _noteLinks = new OrderedObservableCollection<NoteLinkViewModel>(x => x.CaseNumber);
            _noteLinksCollectionView = _uiContext.CollectionViewManager.GetDefaultView(_noteLinks);
            // Live sorting and grouping let changes to SortOrder, CaseNumber or PendingLinkState
            // reposition items without a manual refresh.
            _noteLinksCollectionView.IsLiveSorting = true;
            _noteLinksCollectionView.IsLiveGrouping = true;
            _noteLinksCollectionView.SortDescriptions.Add(new SortDescription(nameof(NoteLinkViewModel.SortOrder)));
            _noteLinksCollectionView.SortDescriptions.Add(new SortDescription(nameof(NoteLinkViewModel.CaseNumber)));
        }

        /// <summary>
        /// The condition is written the other way round from Title, but the mapping is the same:
        /// CallForService gets its own label and every other type gets the incident records label.
        /// </summary>
        public string EmptyLabel => _incidentRecordsService.SupportedIncidentRecordType != IncidentRecordType.CallForService ?
            Resources.Records_NoLinkedIncidentRecords : Resources.Records_NoLinkedCallForServices;

        public ObservableCollection<NoteLinkViewModel> NoteLinks => _noteLinks;

        public ActionCommand<NoteLinkViewModel> ChooseRecordCommand
        {
            get { return _chooseRecordCommand ?? (_chooseRecordCommand = new ActionCommand<NoteLinkViewModel>(ChooseLink, CanChooseLink)); }
        }

        public bool NoLinks
        {
            get { return _noLinks; }
            private set { SetProperty(ref _noLinks, value); }
        }

        private bool CanChooseLink(NoteLinkViewModel link)
        {
            // A null link or a link whose CanEdit is false cannot be chosen.
            return link != null && link.CanEdit;
        }

        public ICommand CloseDialogCommand
        {
            get { return _closeDialogCommand ?? (_closeDialogCommand = new ActionCommand(CloseDialog)); }
        }

        public ICommand AddLinkCommand
        {
            get { return _addLinkCommand ?? (_addLinkCommand = new ActionCommand(AddLink)); }
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            // Detaches from the previously shown note before replacing it, so a reused view model
            // stops reacting to the old note's link updates.
            UnHookNote();
            _note = p.Get<INote>("Note");
            HookNote();
            RefreshLinks();
        }

        private void LinksOnUpdated(object sender, EventArgs e)
        {
            // Link updates are marshalled to the dispatch service before the list is reconciled.
            _uiContext.DispatchService.InvokeAsync(RefreshLinks);
        }

        private void RefreshLinks()
        {
            // Takes a snapshot of the links before reconciling.
            var links = _note.Links.Values.ToList();
            // Links whose case number is already present are refreshed in place, new ones are
            // created by the factory, and missing ones are destroyed. For example, existing A and
            // B with incoming B and C create C, refresh B and destroy A.
            _noteLinks.CreateUpdateRemove(links, x => x.CaseNumber, CreateNoteLinkViewModel, UpdateNoteLinkViewModel, DestroyNoteLinkViewModel);
            // Set after reconciliation, so it reflects the final contents of the collection.
            NoLinks = !_noteLinks.Any();
            RefreshGroupDescriptions();
        }

        private void RefreshGroupDescriptions()
        {
            // A pending-state group description is added once, when at least one link is pending,
            // and cleared when none are; otherwise the list stays flat.
            if (_noteLinks.Any(x => x.PendingLinkState != PendingLinkState.None))
            {
                if (!_noteLinksCollectionView.GroupDescriptions.Any())
                {
                    var groupDescription = new PropertyGroupDescription(nameof(NoteLinkViewModel.PendingLinkState));
                    _noteLinksCollectionView.GroupDescriptions.Add(groupDescription);
                }
            }
            else if (_noteLinksCollectionView.GroupDescriptions.Any())
            {
                _noteLinksCollectionView.GroupDescriptions.Clear();
            }
        }

        private async void ChooseLink(NoteLinkViewModel link)
        {
            if (link != null)
            {
                switch (_incidentRecordsService.SupportedIncidentRecordType)
                {
                    case IncidentRecordType.IncidentRecord:
                    case IncidentRecordType.TrafficCrashResponse:
                        // These two record types open the linked-record editor with a copy of the
                        // link view model and the current note, and the dialog stays open.
                        await _uiContext.NavigateEditLinkedRecordAsync(link.Copy(), _note);
                        break;
                    default:
                        // Every other type, including CallForService, opens the form's expanded
                        // view. The form is null when the link has no editable record. The dialog
                        // closes only after this navigation completes.
                        var form = link.EditableIncidentRecord?.Form;
                        await _uiContext.NavigationService.NavigateFormExpandedViewAsync(form);
                        CloseDialog();
                        break;
                }
            }
        }

        private void CloseDialog()
        {
            _uiContext.DialogService.CloseWizard();
        }

        private void AddLink()
        {
            // Starts navigation for linking the current note to a record.
            _uiContext.NavigateLinkToRecordAsync(_note);
        }

        private NoteLinkViewModel CreateNoteLinkViewModel(INoteLink link)
        {
            return _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteLinkViewModel, INoteLink>(link);
        }

        private void UpdateNoteLinkViewModel(INoteLink link, NoteLinkViewModel vm)
        {
            vm.RefreshLink(link);
        }

        private void UnHookNote()
        {
            if (_note?.Links != null)
                _note.Links.Updated -= LinksOnUpdated;
        }

        private void HookNote()
        {
            if (_note?.Links != null)
                _note.Links.Updated += LinksOnUpdated;
        }

        private void DestroyNoteLinkViewModel(NoteLinkViewModel link)
        {
            link.Destroy();
        }

        private void DestroyNoteLinks()
        {
            // Destroys each link view model, then the collection view if it implements
            // IDestructible.
            NoteLinks?.ForEach(DestroyNoteLinkViewModel);
            (_noteLinksCollectionView as IDestructible)?.Destroy();
        }

        public override void Destroy()
        {
            // Runs base teardown first, then stops listening to the note before destroying the
            // link view models it produced.
            base.Destroy();
            UnHookNote();
            DestroyNoteLinks();
        }
    }
}
