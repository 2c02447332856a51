/*
 * Drives the expanded incident screen. On each navigation to a different incident it tears down
 * everything built for the previous one. It then creates details, summary, edit options, editing
 * progress, a map graphics layer and the tab collection for the new incident, and applies the
 * navigation hint to pick a tab or show the map. Map selection, routing state, messenger messages
 * and tab, map or display changes all meet in the Detail property, whose setter tells the old and
 * new detail that they were closed and opened. Unit status transactions and incident content
 * changes are checked on the UI thread and close the view when the incident is cleared or no
 * longer populated. Destroy undoes the subscriptions made in the constructor and in OnNavigatedTo.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Address;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Comments;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Map;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Messages;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Summary;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Units;
using Pelravel.Responder.App.ViewModels.Cad.Mapping;
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Behaviours;
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Layers;
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Routing;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Units;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.Mapping.Services.Permissions;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents
{
    public class CadExpandedIncidentViewModel : CadIncidentViewModel, ICadExpandedIncidentViewModel
    {
        /// <summary>
        /// Wait between navigating here and opening the vehicle query dialog. It goes through the
        /// injected time provider together with the session's cancellation token.
        /// </summary>
        private static readonly TimeSpan s_openEntityQueryDialogDelay = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Name of the graphics layer that InitializeMap adds for each loaded incident.
        /// OnNavigatedTo removes the previous one before adding a new one.
        /// </summary>
        public const string MapLayerName = "IncidentDetails";

        private readonly IMapContext _mapContext;
        private readonly IUserSessionService _sessionService;
        private readonly Infrastructure.System.Timers.ITimeProvider _timeProvider;

        /// <summary>
        /// Built lazily by GoBackCommand, so OnNavigatedTo only refreshes its enabled state once
        /// something has read the command.
        /// </summary>
        private ActionCommandBase _goBackCommand;

        /// <summary>
        /// Set only when navigation lands in a dialog region; otherwise it keeps its earlier value.
        /// </summary>
        private ICommand _closeDialogCommand;

        private CadIncidentDetailsViewModel _details;
        private CadIncidentSummaryViewModel _summary;
        private CadIncidentMapViewModel _mapViewModel;
        private EditIncidentOptionsViewModel _editOptions;
        private CadEditingProgressViewModel _editingProgressViewModel;

        /// <summary>
        /// Holds this incident's own graphic and is replaced whenever a different incident is
        /// loaded.
        /// </summary>
        private IMapGraphicsLayer _layer;

        /// <summary>
        /// Plain list kept beside the collection view so OnSelectDetailMessage can find a tab by
        /// its title.
        /// </summary>
        private IReadOnlyList<CadIncidentItemsBaseChild> _tabs;
        private ICollectionView _tabsCollection;
        private CadIncidentItemsBaseChild _selectedTab;
        private DisplayType _displayType;
        private bool _isMapVisible;
        /// <summary>
        /// Side panel content: a single item's details, a selection group, the routing view or the
        /// layer chooser. Every change goes through OnDetailChanged.
        /// </summary>
        private ITabDetail _detail;
        /// <summary>
        /// True only while the current route is in the Success state; it collapses and expands the
        /// side list.
        /// </summary>
        private bool _isNavigating;
        private LoggingActionCommand _closeTabCommand;
        private LoggingActionCommand<object> _showDetailsCommand;

        public CadExpandedIncidentViewModel(
            ILogger<CadExpandedIncidentViewModel> logger,
            IUiContext uiContext,
            IMapContext mapContext,
            ICadService cadService,
            ICurrentUnitUpdateService currentUnitUpdateService,
            CadIncidentAssignedUnitsViewModel cadIncidentAssignedUnits,
            CadLocationViewModel location,
            IUserSessionService sessionService,
            Infrastructure.System.Timers.ITimeProvider timeProvider,
            ICadIdentityService cadIdentityService,
            IMappingPermissions mappingPermissions)
            : base(logger, uiContext, cadService, currentUnitUpdateService, cadIncidentAssignedUnits, cadIdentityService, mappingPermissions)
        {
            _mapContext = mapContext;
            IncidentLocation = location;
            _sessionService = sessionService;
            _timeProvider = timeProvider;
            // The side list behaviour is created with true. OnIsNavigatingChanged later auto
            // collapses or expands it.
            SideListVisibility = new AutoExpandCollapseBehaviour(true);

            // A status transaction of the current unit can clear this incident. The handler moves
            // to the UI thread before it checks.
            CurrentUnitUpdateService.CurrentUnitPendingTransactionChanged += OnCurrentUnitPendingTransactionChanged;

            // Children send messages to select a tab by title, optionally with an item, or to
            // close the open detail.
            Context.Messenger.Subscribe<SelectDetailTabMessage>(OnSelectDetailMessage);
            Context.Messenger.Subscribe<CloseTabDetailMessage>(OnCloseDetailMessage);

            // Routing and map selection both feed Detail. Destroy removes both handlers.
            _mapContext.Controller.RoutingController.StateChange += RoutingControllerOnStateChange;
            _mapContext.Controller.GraphicsLayerController.SelectionChanged += GraphicsLayerControllerOnSelectionChanged;
            // The map's layer control opens the layers and basemaps view as the Detail, through
            // ChooseLayers.
            _mapContext.Controller.FeatureLayerController.ControlLayersCommand = CreateCommand(UserAction.OpenLayerChooserDialog, ChooseLayers);
        }

        public AutoExpandCollapseBehaviour SideListVisibility { get; }

        public bool IsNavigating
        {
            get => _isNavigating;
            private set
            {
                // The navigating side effects run only on a real change of value.
                if (SetProperty(ref _isNavigating, value))
                    OnIsNavigatingChanged();
            }
        }

        public CadLocationViewModel IncidentLocation { get; }

        public CadEditingProgressViewModel EditingProgressViewModel
        {
            get => _editingProgressViewModel;
            private set => SetProperty(ref _editingProgressViewModel, value);
        }

        public CadIncidentDetailsViewModel Details 
        { 
            get => _details; 
            private set => SetProperty(ref _details, value);
        }

        public bool IsMapVisible
        {
            get => _isMapVisible;
            set 
            {
                // Showing or hiding the map changes how tab items are auto selected and clears map
                // selection when hidden.
                if (SetProperty(ref _isMapVisible, value))
                    OnIsMapVisibleChanged();
            }
        }

        public ITabDetail Detail
        {
            get => _detail;
            set
            {
                // The previous value is captured before SetProperty overwrites the field, so
                // OnDetailChanged can tell it that it closed.
                var old = _detail;
                if (SetProperty(ref _detail, value))
                    OnDetailChanged(old, value);
            }
        }
        public ICollectionView TabsCollection
        {
            get => _tabsCollection;
            private set => SetProperty(ref _tabsCollection, value);
        }

        public CadIncidentItemsBaseChild SelectedTab
        {
            get => _selectedTab;
            set
            {
                // A tab switch closes the open detail, re-runs item auto selection and expands the
                // side list.
                if (SetProperty(ref _selectedTab, value))
                    OnSelectedTabChanged();
            }
        }

        public DisplayType DisplayType
        {
            get => _displayType;
            set
            {
                if (SetProperty(ref _displayType, value))
                    OnDisplayTypeChanged();
            }
        }

        public CadIncidentMapViewModel MapViewModel 
        {
            get => _mapViewModel;
            private set => SetProperty(ref _mapViewModel, value);
        }

        /// <summary>
        /// Built once on first read. Its argument is either an assigned unit or a tab detail, as
        /// ShowChildDetails handles them.
        /// </summary>
        public LoggingActionCommand<object> ShowChildDetailsCommand =>
            _showDetailsCommand ??= new LoggingActionCommand<object>(_logger, UserAction.ViewCadIncidentDetails, ShowChildDetails);

        /// <summary>
        /// The expanded view offers no context menu; every read returns a new empty list.
        /// </summary>
        public override IEnumerable<Infrastructure.ViewModels.Menu.MenuItemViewModel> ContextMenu => new List<Infrastructure.ViewModels.Menu.MenuItemViewModel>();

        /// <summary>
        /// The go-back action is logged with the incident as an extra scope, and it is enabled only
        /// when the region has history to return to.
        /// </summary>
        public ICommand GoBackCommand => _goBackCommand ??= CreateCommand(
                UserAction.GoToLastIncidentView,
                GoBack,
                CanGoBack)
            .WithAdditionalScopes(s => s.Incident(Incident));
        
        /// <summary>
        /// The same CloseTab used internally, exposed as a logged user action.
        /// </summary>
        public LoggingActionCommand CloseTabCommand =>
            _closeTabCommand ??= new LoggingActionCommand(_logger, UserAction.CloseCadIncidentDetails, CloseTab);

        public ICommand CloseDialogCommand
        {
            get => _closeDialogCommand;
            private set => SetProperty(ref _closeDialogCommand, value);
        }

        public EditIncidentOptionsViewModel EditOptions
        {
            get => _editOptions;
            private set => SetProperty(ref _editOptions, value);
        }

        /// <summary>
        /// Every navigation to the region reuses this instance, so OnNavigatedTo has to decide
        /// whether to rebuild.
        /// </summary>
        public bool IsNavigationTarget(IRegion region, NavigationParameters p) => true;

        public void OnNavigatingFrom(IRegion region)
        {
        }

        public void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            var navigationContext = new NavigationContext(region);
            // Navigation may have changed the region's history, so the back command's enabled
            // state is refreshed.
            _goBackCommand?.RaiseCanExecuteChanged();
            
            // The caller supplies the incident, an optional navigation hint and optional vehicle
            // data under this key.
            var incidentNavParam = p.Get<IncidentNavigationParameter>("IncidentNavParam");
            // When hosted in a dialog, the view binds its close action to that dialog's close
            // command.
            if (navigationContext.Region is INavigatingDialogRegion dialogRegion) 
                 CloseDialogCommand = dialogRegion.Dialog.CloseCommand; 

            // Only initialize if a new incident is being loaded
            if (incidentNavParam.Incident != null)
            {
                // Navigating again to the same incident keeps all existing children and only
                // applies the navigation hint further down.
                if (!Equals(incidentNavParam.Incident, Incident))
                {
                    // The previous incident is torn down first: base incident state, its map
                    // layer, the comment handler, the details subscription, then the summary, map,
                    // edit options, progress and tabs.
                    DestroyIncident();

                    if (_layer != null)
                    {
                        _mapContext.Controller.GraphicsLayerController.RemoveLayer(_layer);
                    }

                    if (Details?.Comments != null)
                        Details.Comments.CommentsReceived -= CommentsOnCommentsReceived;

                    if (Details != null)
                        Details.IncidentNavigationRequested -= DetailsOnIncidentNavigationRequested;
                    _details?.UnSubscribe(this);
                    _summary?.Destroy();
                    MapViewModel?.Destroy();
                    EditOptions?.Destroy();
                    EditingProgressViewModel?.Destroy();
                    DestroyTabs();
                    
                    // Details must exist first, because the summary takes it as a parameter and
                    // the tabs are read from it.
                    Details = Context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDetailsViewModel, ICadIncident, INavigationContext>(incidentNavParam.Incident, navigationContext);
                    _summary = Context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentSummaryViewModel, ICadIncident, CadIncidentDetailsViewModel>(incidentNavParam.Incident, _details);
                    EditOptions = Context.ParameterizedViewModelFactory.CreateViewModel<EditIncidentOptionsViewModel, ICadIncident>(incidentNavParam.Incident);
                    EditingProgressViewModel = Context.ParameterizedViewModelFactory.CreateViewModel<CadEditingProgressViewModel, ICadIncident>(incidentNavParam.Incident);
                    
                    // The map comes before the children. It adds the layer and graphic,
                    // initialises the base with them and then creates MapViewModel.
                    InitializeMap(incidentNavParam.Incident, navigationContext);
                    
                    // Only the location child is initialised here; Destroy destroys it again.
                    InitialiseIncidentChildren(incidentNavParam.Incident, IncidentLocation);

                    // Both subscriptions are made on the new Details only after it is fully
                    // created.
                    Details.Subscribe(this);
                    Details.IncidentNavigationRequested += DetailsOnIncidentNavigationRequested;

                    if (Details.Comments != null)
                        Details.Comments.CommentsReceived += CommentsOnCommentsReceived;
                    
                    // Tabs are listed once with the summary included. Selecting the summary runs
                    // OnSelectedTabChanged, which closes any open detail left over from before.
                    _tabs = Details.GetAllTabs(_summary).ToList();
                    TabsCollection = _uiContext.GetTabsCollectionView(_tabs);
                    SelectedTab = _summary;

                    // The vehicle query runs in the background inside the session and is not
                    // awaited. It opens after the delay without holding up navigation.
                    if (incidentNavParam.VehicleEntityData is not null)
                        _sessionService.FireAndForgetInSession(token => OpenEntityQueryDialogAsync(incidentNavParam.VehicleEntityData, token));
                }
                
                // If a navigation hint has been given then action it
                SetInitialView(incidentNavParam.NavigationAction);
            }
            else
            {
                // After going back this shouldn't happen
                _logger.LogWarning("Navigated to null incident - going back");
                // A null incident cannot be shown, so the view goes back and closes its details
                // instead.
                CloseExpandedAndFlyout();
            }
            
            // Runs on every path, including reuse of the same incident and the null case.
            OnLoadedInView();
        }

        /// <summary>
        /// Collects the map units that are selected and puts this incident first when it is
        /// selected too. For example, two selected units plus the selected incident give three
        /// items, and GraphicsLayerControllerOnSelectionChanged turns that into a selection group.
        /// Without a Units collection the result is empty.
        /// </summary>
        public IReadOnlyCollection<ICadMapItem> GetSelectedItems() 
            => MapViewModel?.Units?.SelectedItems.OfType<ICadMapItem>().ToList() is { } items 
                   ? IsSelected ? [this, ..items] : items 
                   : [];

        private void InitializeMap(ICadIncident incident, INavigationContext navigationContext)
        {
            // A fresh layer and graphic are made per incident. The graphic is marked not
            // selectable.
            _layer = _mapContext.Controller.GraphicsLayerController.AddLayer(MapLayerName);
            var graphic = _layer.AddGraphic();
            graphic.IsSelectable = false;
            Initialize(_mapContext, graphic, incident, navigationContext);
            
            // Created after Initialize so the map view model receives this view model with map
            // context and graphic already set up.
            MapViewModel = Context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentMapViewModel, IMapContext, CadExpandedIncidentViewModel>(_mapContext, this);
        }

        private void OnDetailChanged(ITabDetail oldDetail, ITabDetail newDetail)
        {
            // The old detail is notified before the new one opens.
            oldDetail?.OnDetailsClosed();
            newDetail?.OnDetailsOpened();

            // Opening a unit detail drops the assigned units list selection.
            if (newDetail is CadUnitViewModel)
            {
                AssignedUnits.SelectedItem = null;
            }

            // Closing the detail re-runs item auto selection. With the map hidden outside flyout
            // mode, this may pick the tab's default item again.
            if (newDetail is null)
                AutoSelectTabItem();
        }

        protected override void SelfAssign()
        {
            AssignToCurrentUnit();
        }

        private void CommentsOnCommentsReceived(object sender, CommentEventArgs e)
        {
            // The sound plays only for the user's own current incident, never for the first batch
            // of comments, and only when at least one comment arrived.
            if (Incident.IsMyCurrent && e != null && !e.IsInitialLoad)
            {
                if (e.Count > 0)
                    Context.AudioService.Play(Context.AudioService.BuildPackUri("NewComment.wav"));
            }
        }

        private void DetailsOnIncidentNavigationRequested(object sender, CadIncidentNavigationActions navigationAction)
        {
            // The request may come from a background thread, so the hint is applied on the UI
            // thread.
            _uiContext.DispatchService.InvokeAsync(() => SetInitialView(navigationAction));
        }

        /// <summary>
        /// Maps a navigation hint to a tab or to the map; hidden tabs fall back to the summary. The
        /// closing check then enforces permissions, so with CanShowFullDetails false a ShowMap hint
        /// shows the map and hides it again at once.
        /// </summary>
        private void SetInitialView(CadIncidentNavigationActions navigationActions)
        {
            switch (navigationActions)
            {
                case CadIncidentNavigationActions.ShowMap:
                    IsMapVisible = true;
                    break;

                case CadIncidentNavigationActions.ShowMapAndNavigate:
                    IsMapVisible = true;
                    MapViewModel?.NavigateIncident();
                    break;

                case CadIncidentNavigationActions.ShowSummary:
                    TrySelectTab(_summary);
                    break;

                case CadIncidentNavigationActions.ShowMoreInfoTab:
                    TrySelectTab(Details.AdditionalDetails);
                    break;

                case CadIncidentNavigationActions.ShowHazardsTab:
                    TrySelectTab(Details.Hazards);
                    break;

                case CadIncidentNavigationActions.ShowUnitsTab:
                    // Argument order is priority: assigned units first, then incident units, then
                    // historic units, and the summary if none is visible.
                    TrySelectVisibleTab(Details.AssignedUnits, Details.IncidentUnits, Details.HistoricUnits);
                    break;

                case CadIncidentNavigationActions.ShowPeopleTab:
                    TrySelectTab(Details.InvolvementsPeople);
                    break;

                case CadIncidentNavigationActions.ShowVehiclesTab:
                    TrySelectTab(Details.InvolvementsVehicles);
                    break;

                case CadIncidentNavigationActions.ShowCommentsTab:
                    TrySelectTab(Details.Comments);
                    break;

                case CadIncidentNavigationActions.ShowDispositionsTab:
                    TrySelectTab(Details.Dispositions);
                    break;

                // Any hint not listed falls back to the summary, and the fallback is logged.
                default:
                    TrySelectTab(_summary);
                    _logger.LogWarning("Unsupported action {action}, selecting incident summary", navigationActions);
                    break;
            }

            EnsureSelectedViewIsValid();
        }

        private void TrySelectVisibleTab(params CadIncidentItemsBaseChild[] tabs)
        {
            // Picks the first visible tab, or the summary when all of them are hidden.
            var tab = tabs.FirstOrDefault(x => x?.IsVisible == true);
            SelectedTab = tab ?? _summary;
        }

        private void TrySelectTab(CadIncidentItemsBaseChild tab)
        {
            // For example, a ShowHazardsTab hint with the hazards tab hidden lands on the summary.
            SelectedTab = tab?.IsVisible == true
                ? tab
                : _summary;
        }

        protected override void OnPermissionsChanged()
        {
            // New permissions may hide the selected tab or forbid the map, so both are checked
            // again.
            base.OnPermissionsChanged();
            EnsureSelectedViewIsValid();
        }

        private void EnsureSelectedViewIsValid()
        {
            var selectedCadIncidentItemsBaseChild = SelectedTab;
            if (selectedCadIncidentItemsBaseChild != null &&
                !selectedCadIncidentItemsBaseChild.IsVisible)
                SelectedTab = _summary;

            // Compared with false so that missing Permissions leaves the map as it is.
            if (IsMapVisible && Permissions?.CanShowFullDetails == false)
                IsMapVisible = false;
        }

        private async Task OpenEntityQueryDialogAsync(IEntityData vehicleData, CancellationToken cancellationToken)
        {
            // Runs off the UI thread inside the session.
            await _timeProvider.Delay(s_openEntityQueryDialogDelay, cancellationToken);
            
            // Need to move back onto UI thread
            await Context.DispatchService.InvokeAsync(() => 
                Context.OpenCadEntityQueryDialog(vehicleData, 
                    associatedIncidentKey: Incident?.IncidentDispatchKey), 
                cancellationToken);
        }
        
        private void OnCurrentUnitPendingTransactionChanged(object sender, EventArgs eventArgs)
        {
            // Checked on the UI thread, because it may close this view.
            _uiContext.DispatchService.InvokeAsync(CheckIfAssignedIncidentWasCleared);
        }

        protected override void OnIncidentContentsChanged()
        {
            base.OnIncidentContentsChanged();
            // Runs after the base has processed the change. An incident that is no longer
            // populated closes the view, unless it is marked as a previous incident.
            CheckIfIncidentStillPopulated();
        }
        
        private void CheckIfIncidentStillPopulated()
        {
            if (Incident is {IsPopulated: false, IsPreviousIncident: false})
            {
                _logger.LogInformation("Incident {key} no longer populated - navigating back", Incident.IncidentId);
                CloseExpandedAndFlyout();
            }
        }
        
        private void CheckIfAssignedIncidentWasCleared()
        {
            // Only a finished status transaction counts. It is skipped while an update is still in
            // progress and for other transaction types.
            if (CurrentUnitUpdateService.IsUpdateInProgress || 
                CurrentUnitUpdateService.CurrentTransactionType != CadUnitPendingTransactionType.ChangeStatus)
                return;

            var unitStatusTransactionValue = CurrentUnitUpdateService.CadUnitStatusTransactionValue;
            // Only a target status flagged as a clear code counts; a missing status counts as not
            // cleared.
            var clearedStatus = unitStatusTransactionValue?.ToStatus?.IsClearCode == true;
            if (!clearedStatus)
                return;

            var assignedIncident = unitStatusTransactionValue?.AssignedIncident;
            if (assignedIncident is null)
                return;

            // Only the incident on screen matters. A unit clearing incident A while incident B is
            // shown leaves B open.
            if (!Equals(assignedIncident, Incident))
                return;

            _logger.LogInformation("Cleared assigned incident {key} - navigating back", Incident?.IncidentId);
            CloseExpandedAndFlyout();
        }

        /// <summary>
        /// Without a region, going back is disabled.
        /// </summary>
        private bool CanGoBack() => NavigationContext.Region is { } region && region.CanGoBack;

        /// <summary>
        /// Goes back in the region first, then closes the details.
        /// </summary>
        private void CloseExpandedAndFlyout()
        {
            GoBack();
            CloseDetails();
        }

        private void GoBack() => NavigationContext?.Region.GoBack();

        /// <summary>
        /// Child navigation needs the side panel beside the map. An assigned unit is selected and
        /// panned to on the map, while any other tab detail becomes the Detail and is highlighted
        /// in its tab.
        /// </summary>
        private void ShowChildDetails(object obj)
        {
            // No child navigation in flyout
            if (IsMapVisible is false)
            {
                return;
            }

            if (obj is CadIncidentAssignedUnitViewModel assignedUnitViewModel)
            {
                // Map units are matched by unit id. With no match, only the list selection is
                // cleared.
                var unitViewModel = MapViewModel.Units.FirstOrDefault(x => x.Id == assignedUnitViewModel.Unit?.UnitId);
                unitViewModel?.SelectAndPan();
                SelectedTab.SelectedItem = null;
                return;
            }
            
            // select tab item
            if (obj is ITabDetail tabDetail)
            {
                Detail = tabDetail;
                SelectedTab.SelectedItem = tabDetail as BaseViewModel;
            }
        }

        /// <summary>
        /// Each child receives the same incident.
        /// </summary>
        private void InitialiseIncidentChildren(ICadIncident cadIncident, params CadIncidentBaseChild[] children)
        {
            children.ForEach(x => x.Initialize(cadIncident));
        }
        
        private void DestroyIncidentChildren(params CadIncidentBaseChild[] children)
        {
            children.ForEach(x => x.Destroy());
        }


        private void OnCloseDetailMessage(CloseTabDetailMessage msg)
        {
            // The message decides whether it targets the detail that is open now.
            if (Detail != null && msg.ShouldCloseTab(Detail))
                Detail = null;
        }

        private void OnSelectDetailMessage(SelectDetailTabMessage message)
        {
            // Tabs are matched by title and the first match wins. An unknown title, or no incident
            // loaded yet, changes nothing.
            var child = _tabs?.FirstOrDefault(x => x.Title == message.Title);
            SelectTab(child, message.ItemId);
        }
        
        private void SelectTab(CadIncidentItemsBaseChild child, string itemId = null)
        {
             if (child != null)
            {
                // The item is chosen before the tab switch. AutoSelectTabItem's
                // SelectDefaultIfNull then sees it when the map is hidden outside flyout mode.
                if (itemId != null)
                    child.SelectItemById(itemId);
                SelectedTab = child;
            }
        }
        
        private void OnIsMapVisibleChanged()
        {
            // Hiding the map clears the map selection and the open detail.
            AutoSelectTabItem();
        }
        
        private void OnSelectedTabChanged()
        {
            CloseTab();
            AutoSelectTabItem();
            // A newly chosen tab always reopens the side list.
            SideListVisibility.IsExpanded = true;
        }
        
        private void OnDisplayTypeChanged()
        {
            // Switching to or from the list-only display changes whether a default item is picked.
            AutoSelectTabItem();
        }

        private void AutoSelectTabItem()
        {
            // Without the map there is no side panel, so map selection and detail are cleared.
            // Setting Detail to null re-enters this method once through OnDetailChanged, and the
            // second pass stops because Detail is already null.
            if (IsMapVisible == false)
            {
                MapContext.Controller.GraphicsLayerController.ClearSelected();
                Detail = null;
            }

            if (SelectedTab is null)
                return;

            // Avoid re-selecting when the side window is hidden
            if(IsMapVisible || DisplayType == DisplayType.Master)
                SelectedTab.SelectedItem = null;
            else
                SelectedTab.SelectDefaultIfNull();
        }

        private void CloseTab()
        {
            // Does nothing while the map is hidden, because no side panel is open then.
            if (IsMapVisible == false)
                return;

            Detail = null;
            if(SelectedTab is {})
                SelectedTab.SelectedItem = null;
            // Map selection is cleared last. Its selection event then finds nothing selected and
            // sets Detail to null again, which changes nothing.
            MapContext.Controller.GraphicsLayerController.ClearSelected();
        }

        private void GraphicsLayerControllerOnSelectionChanged(object sender, EventArgs e)
        {
            // No selection, one item or several items map to no detail, that item's own details,
            // or a group view.
            if (_mapContext == null)
                return;
            
            var selectedItems = GetSelectedItems();
            if (selectedItems.Count == 0)
            {
                Detail = null;
            }
            else if (selectedItems.Count == 1)
            {
                var selectedItem = selectedItems.First();
                Detail = selectedItem.GetDetails();
            }
            else
            { 
                Detail = new CadSelectionGroupViewModel(_uiContext.LoggerFactory.CreateLogger<CadSelectionGroupViewModel>(), _uiContext, MapContext, selectedItems);
            }
            
        }

        private void RoutingControllerOnStateChange(object sender, EventArgs e)
        {
            // Routing events may come off the UI thread.
            Context.DispatchService.InvokeAsync(RoutingControllerStateChanged);
        }

        private void RoutingControllerStateChanged()
        {
            // Any state other than Success shows the routing view, clearing map selection first,
            // unless it is already open. A successful route closes that view. For example, when a
            // route reaches Navigating, the panel closes and IsNavigating turns true, which collapses
            // the side list.
            if (_mapContext.Controller.RoutingController.CurrentRoute is { } route)
            {
                if (route.State != RoutingState.Navigating && Detail is not MapRoutingViewModel)
                {
                    // Switch from _summary drawing - reset
                    _mapContext.Controller.GraphicsLayerController.ClearSelected();
                    Detail = _uiContext.ParameterizedViewModelFactory.CreateViewModel<MapRoutingViewModel, IMapContext>(_mapContext);
                }
                else if (route.State == RoutingState.Navigating && Detail is MapRoutingViewModel)
                {
                    Detail = null;
                }
            }
            
            // Recomputed on every state change, also when no route exists, which gives false.
            IsNavigating = _mapContext.Controller.RoutingController.CurrentRoute is { State:RoutingState.Navigating } ;
        }

        private void ChooseLayers()
        {
            // The layer chooser replaces whatever detail was open.
            Detail = _uiContext.ParameterizedViewModelFactory.CreateViewModel<LayersAndBasemapsViewModel, IMapController>(_mapContext.Controller);
        }

        private void OnIsNavigatingChanged()
        {
            // The side list collapses during route navigation and expands when it ends.
            if(IsNavigating)
                SideListVisibility.AutoCollapse();
            else
                SideListVisibility.AutoExpand();
        }

        private void DestroyTabs()
        {
            // The collection view is destroyed and released, so a second call does nothing.
            if (TabsCollection is not null)
            {
                TabsCollection.Destroy();
                TabsCollection = null;
            }
        }
        
        /// <summary>
        /// The base is destroyed first. Then every handler from the constructor and OnNavigatedTo
        /// is removed and the child view models are destroyed. Map context and tabs go last, after
        /// the map events were unhooked.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            
            if (Details?.Comments != null)
                Details.Comments.CommentsReceived -= CommentsOnCommentsReceived;
            
            CurrentUnitUpdateService.CurrentUnitPendingTransactionChanged -= OnCurrentUnitPendingTransactionChanged;
            if (Details != null)
                Details.IncidentNavigationRequested -= DetailsOnIncidentNavigationRequested;
            Context.Messenger.Unsubscribe<SelectDetailTabMessage>(OnSelectDetailMessage);
            Context.Messenger.Unsubscribe<CloseTabDetailMessage>(OnCloseDetailMessage);
            
            _mapContext.Controller.GraphicsLayerController.SelectionChanged -= GraphicsLayerControllerOnSelectionChanged;
            _mapContext.Controller.RoutingController.StateChange -= RoutingControllerOnStateChange;
            
            MapViewModel?.Destroy();
            _details?.UnSubscribe(this);
            _summary?.Destroy();
            EditOptions?.Destroy();
            EditingProgressViewModel?.Destroy();
            DestroyIncidentChildren(IncidentLocation);
            
            _mapContext?.Destroy();
            DestroyTabs();
        }
        
    }
}
