/*
 * Keeps a live list of the forms and notes filed under one incident's folder, shown through a view
 * that puts to-do items first, then newest first, grouped by to-do state. Initialize stores the
 * navigation context and report numbers; the incident then arrives through
 * OnCadIncidentInitialized. That step subscribes to the incident's folder and then to that
 * folder's form and note caches, all observed on the UI scheduler. It also builds the copy-to-form
 * menu. Every folder change or teardown goes through DestroyLinkSubscription, which empties the
 * list before new items are replayed.
 */
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.ReportNumber;
using Pelravel.Responder.App.ViewModels.Records.Workspace;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Reports
{
    public class CadIncidentReportsViewModel: CadIncidentItemsBaseChild<IWorkspaceItem>, IParameterizedViewModel<ICadIncidentDetailsViewModel>
    {
        private readonly IFeatureService _featureService;
        private readonly IIncidentFolderService _folderService;
        private readonly KeyedObservableCollection<IWorkspaceItem> _reports;
        private readonly ICollectionView _reportsCollectionView;

        private CopyIncidentToFormsMenuItem _copyToFormMenuItem;
        private IDisposable _cacheSubscription;
        private IDisposable _folderSubscription;
        private IDisposable _noteSubscription;
        private INavigationContext _navigationContext;

        public CadIncidentReportsViewModel(ILogger<CadIncidentReportsViewModel> logger, IUiContext context, IFeatureService featureService, IIncidentFolderService folderService)
            : base(logger, context, GenerateTitle(featureService))
        {
            _featureService = featureService;
            _folderService = folderService;

            // Keying by ClientId is what lets the remove handlers drop a form or note by its id
            // alone; forms and notes share this one list.
            _reports = new KeyedObservableCollection<IWorkspaceItem>(x => x.ClientId);
            _reportsCollectionView = context.CollectionViewManager.GetDefaultView(_reports);
            
            // A descending sort on a boolean places true before false, so to-do items come first;
            // within each group the most recently modified item leads.
            _reportsCollectionView.SortDescriptions.Add(new SortDescription(nameof(IWorkspaceItem.IsToDo), SortDirection.Descending));
            _reportsCollectionView.SortDescriptions.Add(new SortDescription(nameof(IWorkspaceItem.LastModifiedDateTime), SortDirection.Descending));
            _reportsCollectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(IWorkspaceItem.IsToDo)));
            // Live sorting and grouping re-place an item when its IsToDo or LastModifiedDateTime
            // changes after it was added, not only on insert.
            _reportsCollectionView.IsLiveSorting = true;
            _reportsCollectionView.IsLiveGrouping = true;
        }

        /// <summary>
        /// Stays hidden until permissions have been supplied; OnPermissionsStateChanged re-raises
        /// this.
        /// </summary>
        public override bool IsVisible => Permissions?.CanShowReports ?? false;
        public KeyedObservableCollection<IWorkspaceItem> Reports => _reports;

        /// <summary>
        /// Yields nothing until a menu item exists; CreateCopyMenuItem raises a change for this
        /// property so bound menus re-read it.
        /// </summary>
        public override IEnumerable<MenuItemViewModel> Commands
        {
            get
            {
                if (CopyToFormMenuItem == null)
                    yield break;

                yield return CopyToFormMenuItem;
            }
        }

        public CopyIncidentToFormsMenuItem CopyToFormMenuItem
        {
            get => _copyToFormMenuItem;
            private set => SetProperty(ref _copyToFormMenuItem, value);
        }

        public override string Icon => "IconFolder";
        public override string NoContentText => Resources.Cad_NoReports;
        public override bool ShowEmptyState => false;
        public override DisplayType? ForcedDisplayType => DisplayType.Master;
        public override bool HasCount => true;
        public override int Count => Reports?.Count ?? 0;

        /// <summary>
        /// False until Initialize has supplied ReportNumbersViewModel, which keeps Subtitle and
        /// OverflowCount null before then.
        /// </summary>
        private bool DisplaySubtitle
        {
            get
            {
                var vm = ReportNumbersViewModel;
                return vm != null && vm.HasReportNumbers && vm.IsReportNumbersVisible;
            }
        }

        public ICadReportNumbersViewModel ReportNumbersViewModel { get; private set; }

        public string Subtitle
        {
            get
            {
                if (!DisplaySubtitle)
                    return null;

                return string.Format(Resources.Cad_ReportNumberSubtitle, ReportNumbersViewModel.FirstReportNumber);
            }
        }

        /// <summary>
        /// Counts the report numbers beyond the one shown in Subtitle, e.g. three numbers give an
        /// overflow of 2, while one number gives null.
        /// </summary>
        public string OverflowCount
        {
            get
            {
                if (!DisplaySubtitle || ReportNumbersViewModel.ReportNumbers.Count <= 1)
                    return null;

                return string.Format(Infrastructure.ViewModels.Properties.Resources.Infrastructure_OverflowCount,
                    ReportNumbersViewModel.ReportNumbers.Count - 1);
            }
        }

        LoggingActionCommand _edit;
        /// <summary>
        /// Created lazily on first access and cached, so every binding gets the same command
        /// instance.
        /// </summary>
        public LoggingActionCommand EditCommand => _edit ?? (_edit = CreateCommand(UserAction.NavigateToFromIncident, NavigateToWorkspaceItem, null, true));

        /// <summary>
        /// The navigation context is stored first because every form or note item created later is
        /// bound to it.
        /// </summary>
        public void Initialize(ICadIncidentDetailsViewModel details)
        {
            _navigationContext = details.NavigationContext;
            ReportNumbersViewModel = details.ReportNumbers;
            ReportNumbersViewModel.ReportNumbersChanged += OnReportNumbersChanged;
            Initialize(details.Permissions);
        }

        /// <summary>
        /// The folder subscription and copy menu are set up before the base handling, and a default
        /// selection is made last, once the base class has run.
        /// </summary>
        protected override void OnCadIncidentInitialized(ICadIncident cadIncident)
        {
            SubscribeToFormLinks(cadIncident);
            CreateCopyMenuItem(cadIncident);
            base.OnCadIncidentInitialized(cadIncident);
            SelectDefaultIfNull();
        }

        /// <summary>
        /// Both properties derive from the report numbers, so both are re-raised, marshalled onto
        /// the UI dispatcher.
        /// </summary>
        private void OnReportNumbersChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                RaisePropertyChanged(nameof(Subtitle));
                RaisePropertyChanged(nameof(OverflowCount));
            });
        }

        /// <summary>
        /// Any earlier incident's subscriptions and items are always torn down first; a null
        /// incident just leaves the list empty.
        /// </summary>
        private void SubscribeToFormLinks(ICadIncident cadIncident)
        {
            DestroyFolderSubscription();

            if (cadIncident != null)
            {
                _folderSubscription = _folderService.SubscribeForFolder(cadIncident.IncidentId)
                    .ObserveOn(_uiContext.DispatchService.Scheduler)
                    .Subscribe(OnNext);
            }
        }

        /// <summary>
        /// Each folder value starts from an empty list, because DestroyLinkSubscription clears the
        /// reports before the new folder's caches are connected. Connect replays each cache's
        /// current contents as additions, which refills the list.
        /// </summary>
        public void OnNext(IIncidentFolder value)
        {
            DestroyLinkSubscription();

            if (value != null)
            {
                // Handling removals before additions means that a changeset replacing an entry
                // with the same ClientId drops the old item before the new one is keyed in.
                _cacheSubscription = value.Forms.Connect()
                    .ObserveOn(_uiContext.DispatchService.Scheduler)
                    .OnItemRemoved(OnFormRemoved)//process removes first
                    .OnItemAdded(OnFormAdded)
                    .Subscribe();

                _noteSubscription = value.Notes.Connect()
                    .ObserveOn(_uiContext.DispatchService.Scheduler)
                    .OnItemRemoved(OnNoteRemoved)//process removes first
                    .OnItemAdded(OnNoteAdded)
                    .Subscribe();
            }
        }

        /// <summary>
        /// Notes are removed by ClientId, the same key the list was built with.
        /// </summary>
        private void OnNoteRemoved(INote note)
        {
            Reports?.Remove(note.ClientId);
            UpdateState();
        }

        private void OnNoteAdded(INote note)
        {
            // Wraps the note in a workspace item tied to the stored navigation context, so editing
            // it navigates within this screen's context.
            var newItem = _uiContext.CreateNoteWorkspaceItem(note, _navigationContext);
            Reports?.Add(newItem);
            UpdateState();
        }

        private void OnFormRemoved(IForm form)
        {
            _reports?.Remove(form.ClientId);
            UpdateState();
        }

        private void OnFormAdded(IForm form)
        {
            var newItem = _uiContext.CreateFormWorkspaceItem(form, _navigationContext);
            _reports?.Add(newItem);
            UpdateState();
        }

        /// <summary>
        /// Ends the form and note cache subscriptions but not the folder's, which delivers each new
        /// folder value. Each field is nulled after disposal, so repeated calls dispose nothing
        /// twice; the list is cleared so no stale items outlive their subscription.
        /// </summary>
        private void DestroyLinkSubscription()
        {
            _cacheSubscription?.Dispose();
            _cacheSubscription = null;

            _noteSubscription?.Dispose();
            _noteSubscription = null;

            _reports?.Clear();
            UpdateState();
        }

        /// <summary>
        /// Ends the folder subscription as well as its caches', for a new incident or at teardown.
        /// </summary>
        private void DestroyFolderSubscription()
        {
            _folderSubscription?.Dispose();
            _folderSubscription = null;
            DestroyLinkSubscription();
        }

        /// <summary>
        /// Any previous menu item is destroyed before a replacement is built. After a form is
        /// created from the menu, PostCreateAction closes any navigation dialog currently showing
        /// the expanded view of this same incident.
        /// </summary>
        private void CreateCopyMenuItem(ICadIncident cadIncident)
        {
            CopyToFormMenuItem?.Destroy();
            CopyToFormMenuItem = null;
            if (cadIncident != null)
            {
                CopyToFormMenuItem = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CopyIncidentToFormsMenuItem, ICadIncident>(cadIncident);
                if (CopyToFormMenuItem != null)
                {
                    CopyToFormMenuItem.PostCreateAction = () => _uiContext.DialogService.Close<NavigationDialogViewModel>(x =>
                        x.Region.Current is CadExpandedIncidentViewModel expanded &&
                        expanded.IncidentId == cadIncident.IncidentId);
                }
            }

            RaisePropertyChanged(nameof(Commands));
        }

        public override void OnSelectDefault()
        {
            SelectedItem = Reports?.FirstOrDefault();
        }

        /// <summary>
        /// An unknown id falls back to the first item; an empty list leaves the selection null.
        /// </summary>
        public override void SelectItemById(string id)
        {
            SelectedItem = Reports?.FirstOrDefault(x => String.Equals(x.ClientId, id)) ?? Reports?.FirstOrDefault();
        }

        /// <summary>
        /// Static because it runs as a base-constructor argument, before any field is assigned.
        /// Forms and notes both enabled give the combined title; notes alone give the notes title;
        /// every other case, including neither, gives the reports title.
        /// </summary>
        private static string GenerateTitle(IFeatureService featureService)
        {
            if (featureService.IsFormsEnabled() && featureService.GetEnabledNoteType() != NoteType.None)
                return Pelravel.Responder.App.ViewModels.Cad.Properties.Resources.Cad_ReportsAndNotes;
            if (featureService.GetEnabledNoteType() != NoteType.None)
                return Pelravel.Responder.App.ViewModels.Cad.Properties.Resources.Cad_Notes;
            return Pelravel.Responder.App.ViewModels.Cad.Properties.Resources.Cad_Reports;
        }

        /// <summary>
        /// Arguments that are not workspace items are ignored. Outside a dialog the editor opens in
        /// a dialog instead.
        /// </summary>
        void NavigateToWorkspaceItem(object obj)
        {
            if (obj is IWorkspaceItem workspace)
            {
                //Need to close the dialog and replace the current tab
                if (_navigationContext.IsInDialog)
                {
                    workspace.NavigateEdit();
                    _navigationContext.CloseNavigatingDialog();
                }
                else
                {
                    workspace.NavigateEditInDialog();
                }
            }
        }

        protected override void OnPermissionsStateChanged()
        {
            base.OnPermissionsStateChanged();
            RaisePropertyChanged(nameof(IsVisible));
        }

        /// <summary>
        /// Unhooks the report-number event and releases the folder, form and note subscriptions,
        /// the menu item and the collection view.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            ReportNumbersViewModel.ReportNumbersChanged -= OnReportNumbersChanged;
            DestroyFolderSubscription();
            CopyToFormMenuItem?.Destroy();
            _reportsCollectionView?.Destroy();
        }
    }
}
