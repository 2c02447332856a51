/*
 * Drives the expanded incident screen. OnNavigatedTo takes the incident, the initial action and
 * optional vehicle data from the navigation parameters. When the incident differs from the current
 * one, it tears down the previous incident's children, map layer and comment handler, then builds
 * new details, summary, edit options, progress, map graphic and map view model. The tabs are the
 * summary followed by the details children, and the selected tab always receives the current
 * DisplayType. The view goes back when the incident becomes inactive or when the current unit's
 * assignment transaction clears this incident. Destroy undoes the subscriptions made in the
 * constructor and in OnNavigatedTo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Comment;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Editing;
using Pelravel.Responder.Cad.ViewModels.Editing.Request.Close;
using Pelravel.Responder.Cad.ViewModels.Messages  ;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Services.Editing;
using Pelravel.Responder.Cad.ViewModels.Units  ;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Lookup;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers  ;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadExpandedIncidentViewModel : CadIncidentViewModel,
        ICadMonitorItemCollection,
        INavigationAware
    {
        #region Ctor

        private readonly ILogger<CadExpandedIncidentViewModel> _logger;
        private readonly IMapContext _mapContext;
        private readonly IUserSessionService _sessionService;
        private readonly ITimeProvider _timeProvider;
        private IRegion _region;
        private ActionCommand _goBackCommand;
        private CadIncidentDetailsViewModel _details;
        private CadIncidentSummaryViewModel _summary;
        private CadIncidentMapViewModel _mapViewModel;
        private EditIncidentOptionsViewModel _editOptions;
        private CadEditingProgressViewModel _editingProgressViewModel;
        private IMapGraphicsLayer _layer;

        /// <summary>
        /// Name passed to AddLayer when the incident's graphics layer is created.
        /// </summary>
        public const string MapLayerName = "IncidentDetails";

        public CadExpandedIncidentViewModel(
            ILogger<CadExpandedIncidentViewModel> logger,
            IUiContext uiContext,
            IMapContext mapContext,
            ICadService cadService,
            ICurrentUnitUpdateService currentUnitUpdateService,
            CadIncidentAssignedUnitsViewModel cadIncidentAssignedUnits,
            CadLocationViewModel location,
            IUserSessionService sessionService,
            ITimeProvider timeProvider,
            ICadIdentityService cadIdentityService)
            : base(logger, uiContext, cadService, currentUnitUpdateService, cadIncidentAssignedUnits, cadIdentityService)
        {
            _logger = logger;
            _mapContext = mapContext;
            IncidentLocation = location;
            _sessionService = sessionService;
            _timeProvider = timeProvider;

            // Lets other parts of the app switch tabs by message, and Destroy removes this
            // subscription.
            Context.Messenger.Subscribe<SelectDetailTabMessage>(OnSelectDetailMessage);
        }

        #endregion // Ctor

        #region Bindable Members

        public CadLocationViewModel IncidentLocation { get; }

        public CadEditingProgressViewModel EditingProgressViewModel
        {
            get { return _editingProgressViewModel; }
            set { SetProperty(ref _editingProgressViewModel, value); }
        }

        public CadIncidentDetailsViewModel Details
        {
            get => _details;
            private set => SetProperty(ref _details, value);
        }

        /// <summary>
        /// Computed on each enumeration from _summary and _details, so the summary is always first.
        /// It must only be enumerated after OnNavigatedTo has set Details, and because changes to
        /// these fields raise no notice of their own, OnNavigatedTo raises one for Tabs by hand.
        /// </summary>
        public IEnumerable<CadIncidentItemsBaseChild> Tabs
        {
            get
            {
                yield return _summary;
                yield return _details.Comments;
                yield return _details.Hazards;
                yield return _details.PreviousIncidents;
                yield return _details.AssignedUnits;
                yield return _details.InvolvementsPeople;
                yield return _details.InvolvementsVehicles;
                yield return _details.AdditionalDetails;
            }
        }
            
        private CadIncidentItemsBaseChild _selectedTab;

        public CadIncidentItemsBaseChild SelectedTab
        {
            get => _selectedTab;
            set
            {
                if (SetProperty(ref _selectedTab, value))
                {
                    OnSelectedChanged();
                }
            }
        }

        private DisplayType _displayType;

        public DisplayType DisplayType
        {
            get => _displayType;
            set
            {
                if (SetProperty(ref _displayType, value))
                {
                    OnDisplayTypeChanged();
                }
            }
        }

        public CadIncidentMapViewModel MapViewModel
        {
            get => _mapViewModel;
            private set => SetProperty(ref _mapViewModel, value);
        }

        /// <summary>
        /// Returns a new empty list on every read, so this view shows no context menu entries.
        /// </summary>
        public override IEnumerable<Infrastructure.ViewModels.Menu.MenuItemViewModel> ContextMenu => new List<Infrastructure.ViewModels.Menu.MenuItemViewModel>();

        /// <summary>
        /// Created lazily on first use. Its enabled state comes from CanGoBack, which depends on
        /// the region saved in OnNavigatedTo.
        /// </summary>
        public ActionCommand GoBackCommand => _goBackCommand ?? (_goBackCommand = new ActionCommand(GoBack, CanGoBack));

        public EditIncidentOptionsViewModel EditOptions
        {
            get { return _editOptions; }
            private set { SetProperty(ref _editOptions, value); }
        }

        #endregion // Bindable Members

        #region INavigationAware

        /// <summary>
        /// Accepts every region and every set of parameters, so this instance is reused for each
        /// navigation, and OnNavigatedTo decides whether to rebuild.
        /// </summary>
        public bool IsNavigationTarget(IRegion region, NavigationParameters p) => true;

        public void OnNavigatingFrom(IRegion region)
        {
        }

        public void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            // Saved first so that the CanGoBack check, the GoBack call on the null-incident path
            // and the later close actions all use this region.
            _region = region;

            // this is required to refresh go back button if OnNavigated is called multiple times.
            GoBackCommand.RaiseCanExecuteChanged();

            //get the core CadIncident - it wil be attached via the parameters
            var incident = p.Get<ICadIncident>(nameof(Incident));

            // Read before the incident check but used only when an incident is present, where
            // SetInitialView applies it.
            var actions = p.Get<CadExpandedIncidentActions>("Actions");

            if (incident != null)
            {
                // The same incident again skips the rebuild and only applies the new initial
                // action, which keeps the current tabs and map state.
                if (!Equals(incident, Incident))
                {
                    // Teardown runs before Details and _summary are replaced. Unhooking the
                    // comment handler here stops comments from the old details from playing the
                    // new-comment sound.
                    DestroyIncident();
                    if (_layer != null)
                    {
                        _mapContext.Controller.GraphicsLayerController.RemoveLayer(_layer);
                    }
                    if (Details?.Comments != null)
                    {
                        Details.Comments.CommentsReceived -= CommentsOnCommentsReceived;
                    }

                    _details?.UnSubscribe(this);
                    _summary?.Destroy();
                    MapViewModel?.Destroy();
                    EditOptions?.Destroy();
                    EditingProgressViewModel?.Destroy();

                    //create a map layer to draw on
                    _layer = _mapContext.Controller.GraphicsLayerController.AddLayer(MapLayerName);
                    //create a details page - this is the thing that will be immediately visible to the user
                    Details = p.Get<CadIncidentDetailsViewModel>(nameof(Details)) ?? Context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDetailsViewModel, ICadIncident>(incident);
                    // Must follow the Details assignment, because the summary receives _details,
                    // which that setter has just updated.
                    _summary = Context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentSummaryViewModel, ICadIncident, CadIncidentDetailsViewModel>(incident, _details);

                    //Build our options
                    EditOptions = Context.ParameterizedViewModelFactory.CreateViewModel<EditIncidentOptionsViewModel, ICadIncident>(incident);
                    EditingProgressViewModel = Context.ParameterizedViewModelFactory.CreateViewModel<CadEditingProgressViewModel, ICadIncident>(incident);

                    //create a map graphic - this will be added to the map layer
                    var incidentGraphic = _layer.AddGraphic();
                    //and make it non touchable. We dont want the user to select the incident graphic in the map, they want to use the thing on the right (this flyout)
                    incidentGraphic.IsSelectable = false;
                    //initialise the incident
                    Initialize(_mapContext, incidentGraphic, incident);

                    //multiple view models can be representative of segments of the core model - in this case, the incident
                    //in our case, we only have one segment (so far) - the location.
                    InitialiseIncidentChildren(incident, this.IncidentLocation);


                    // Receives this view model itself, so the map view can reach the incident and
                    // its graphic set up by Initialize just above.
                    MapViewModel = Context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentMapViewModel, IMapContext, CadExpandedIncidentViewModel>(_mapContext, this);

                    // Paired with the UnSubscribe calls in the teardown above and in Destroy.
                    Details.Subscribe(this);

                    // When vehicle data is passed in, the query dialog opens after a delay in a
                    // session-scoped fire-and-forget task, so navigation is not blocked.
                    var vehicleData = p.Get<IEntityData>("VehicleData");
                    if (vehicleData != null)
                    {
                        _sessionService.FireAndForgetInSession(token => OpenEntityQueryDialogAsync(vehicleData, token), true);
                    }

                    if (Details.Comments != null)
                    {
                        Details.Comments.CommentsReceived += CommentsOnCommentsReceived;
                    }

                    // The tab set now comes from the new summary and details, so bindings are told
                    // to read it again.
                    RaisePropertyChanged(nameof(Tabs));
                    // Starts on the summary, which the first yield always returns. SetInitialView
                    // may then move to another tab.
                    SelectedTab = Tabs.FirstOrDefault();
                }

                // Runs on every navigation with an incident, including a repeat of the same one,
                // so the passed action is always applied.
                SetInitialView(actions);
            }
            else
            {
                _logger.LogWarning("Navigated to null incident - going back");
                // With no incident there is nothing to show, so the view goes back and the details
                // flyout is closed.
                CloseExpandedAndFlyout();
            }

            // Called on both paths, including the null-incident path.
            OnLoadedInView();
        }

        #region Overrides of CadMonitorViewModel

        /// <summary>
        /// Returns the units selected on the map view, with this incident inserted first when it is
        /// selected. For example, with two selected units and IsSelected true, the result is this
        /// incident followed by those two units.
        /// </summary>
        public IReadOnlyCollection<ICadMonitorItem> GetSelectedItems()
        {
            var selectedItems = MapViewModel?.Units.SelectedItems.OfType<ICadMonitorItem>().ToList() ?? new List<ICadMonitorItem>();
            if (IsSelected)
                selectedItems.Insert(0, this);

            return selectedItems;
        }

        protected override void SelfAssign()
        {
            AssignToCurrentUnit();
        }

        #endregion //Overrides of CadMonitorViewModel

        /// <summary>
        /// Plays the new-comment sound only when all four conditions hold: the incident is the
        /// current unit's current incident, arguments are present, they are not from the initial
        /// load, and they carry at least one comment.
        /// </summary>
        private void CommentsOnCommentsReceived(object sender, CommentEventArgs e)
        {
            if (Incident.IsMyCurrent && e != null && !e.IsInitialLoad && e.Count > 0)
            {
                Context.AudioService.Play(Context.AudioService.BuildPackUri("NewComment.wav"));
            }
        }


        #endregion // INavigationAware

        #region Private Members

        /// <summary>
        /// Maps the navigation action to the map or to a tab. Any value not listed throws
        /// ArgumentOutOfRangeException from the default branch.
        /// </summary>
        private void SetInitialView(CadExpandedIncidentActions actions)
        {
            switch (actions)
            {
                case CadExpandedIncidentActions.ShowMap:
                    MapViewModel.IsVisible = true;
                    break;

                case CadExpandedIncidentActions.ShowMapAndNavigate:
                    MapViewModel.IsVisible = true;
                    // Shows the map and then runs the routing action's command, if the controller
                    // has one, to start navigation to the incident.
                    MapViewModel.MapContext.Controller.RoutingController.RoutingAction?.Command?.TryExecute();
                    break;

                case CadExpandedIncidentActions.ShowSummary:
                    SelectedTab = _summary;
                    break;

                case CadExpandedIncidentActions.ShowMoreInfoTab:
                    SelectedTab = Details.AdditionalDetails;
                    break;

                case CadExpandedIncidentActions.ShowHazardsTab:
                    SelectedTab = Details.Hazards;
                    break;

                case CadExpandedIncidentActions.ShowUnitsTab:
                    SelectedTab = Details.AssignedUnits;
                    break;

                case CadExpandedIncidentActions.ShowPeopleTab:
                    SelectedTab = Details.InvolvementsPeople;
                    break;

                case CadExpandedIncidentActions.ShowVehiclesTab:
                    SelectedTab = Details.InvolvementsVehicles;
                    break;

                case CadExpandedIncidentActions.ShowCommentsTab:
                    SelectedTab = Details.Comments;
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(actions), actions, null);
            }
        }

        /// <summary>
        /// Wait before the vehicle query dialog opens after navigation.
        /// </summary>
        private static readonly TimeSpan s_openEntityQueryDialogDelay = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Waits through the time provider, then opens the dialog on the UI dispatcher. A cancelled
        /// token stops the task at either await, so the dialog does not open.
        /// </summary>
        private async Task OpenEntityQueryDialogAsync(IEntityData vehicleData, CancellationToken cancellationToken)
        {
            await _timeProvider.Delay(s_openEntityQueryDialogDelay, cancellationToken);
            await Context.DispatchService.InvokeAsync(() =>
            {
                Context.OpenCadEntityQueryDialog(vehicleData, null);
            }, cancellationToken);
        }

        #region Overrides of CadIncidentViewModel

        protected override void OnCurrentUnitPendingTransactionChanged()
        {
            // The base handling runs first, so the clear check reads the updated transaction
            // state.
            base.OnCurrentUnitPendingTransactionChanged();

            CheckIfAssignedIncidentWasCleared();
        }

        protected override void OnIncidentContentsChanged()
        {
            base.OnIncidentContentsChanged();

            // After every content change, the view goes back if the incident is no longer active.
            CheckIfIncidentStillActive();
        }

        private void CheckIfIncidentStillActive()
        {
            if (Incident != null && !Incident.IsActive)
            {
                _logger.LogInformation("Incident {key} no longer active - navigating back", Incident?.IncidentId);
                CloseExpandedAndFlyout();
            }
        }

        /// <summary>
        /// Goes back only after the current unit's update has finished and only when all of these
        /// hold: the transaction type was AssignIncident, its target status is a clear code, and
        /// its assigned incident equals this incident. For example, clearing a unit that is
        /// assigned to another incident leaves this view open.
        /// </summary>
        private void CheckIfAssignedIncidentWasCleared()
        {
            if (CurrentUnitUpdateService.IsUpdateInProgress == false &&
                CurrentUnitUpdateService.CurrentTransactionType == CadUnitPendingTransactionType.AssignIncident)
            {
                var pendingValue = CurrentUnitUpdateService.CadUnitStatusTransactionValue;
                var toStatus = pendingValue?.ToStatus;
                if (toStatus != null && toStatus.IsClearCode)
                {
                    var assignedIncident = pendingValue.AssignedIncident;
                    if (assignedIncident != null && Equals(assignedIncident, Incident))
                    {
                        _logger.LogInformation("Cleared assigned incident {key} - navigating back", Incident?.IncidentId);
                        CloseExpandedAndFlyout();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Enabled only when a region has been saved and that region reports that it can go back.
        /// </summary>
        private bool CanGoBack() => _region?.CanGoBack == true;

        /// <summary>
        /// Goes back in the region and then closes the details flyout, in that order.
        /// </summary>
        private void CloseExpandedAndFlyout()
        {
            GoBack();
            CloseDetails();
        }

        private void GoBack()
        {
            _region.GoBack();
        }

        /// <summary>
        /// Runs Initialize with the incident on each child that is passed in. At present only the
        /// location is passed.
        /// </summary>
        private void InitialiseIncidentChildren(ICadIncident cadIncident, params CadIncidentBaseChild[] children)
        {
            children.ForEach(x => x.Initialize(cadIncident));
        }

        private void DestroyIncidentChildren(params CadIncidentBaseChild[] children)
        {
            children.ForEach(x => x.Destroy());
        }

        #region tab navigation

        /// <summary>
        /// Finds the first tab whose Title equals the message title. If no tab matches, SelectTab
        /// receives null and nothing changes.
        /// </summary>
        private void OnSelectDetailMessage(SelectDetailTabMessage message)
        {
            if (_details == null)
            {
                return;
            }

            var tab = Tabs.FirstOrDefault(x => x.Title == message.Title);
            SelectTab(tab, message.ItemId);
        }

        /// <summary>
        /// The item is selected inside the tab before the tab becomes SelectedTab. A null child is
        /// ignored, and a null item id leaves the tab's own selection as it was.
        /// </summary>
        private void SelectTab(CadIncidentItemsBaseChild child, string itemId = null)
        {
            if (child != null)
            {
                if (itemId != null)
                {
                    child.SelectItemById(itemId);
                }

                SelectedTab = child;
            }
        }

        #endregion //tab navigation

        #region update display type

        private void OnSelectedChanged()
        {
            UpdateSelectedTabDisplay();
        }

        private void OnDisplayTypeChanged()
        {
            UpdateSelectedTabDisplay();
        }

        /// <summary>
        /// Gives the selected tab the current DisplayType and lets it pick a default item when none
        /// is selected. It runs when either the tab or the display type changes, so the two never
        /// fall out of step.
        /// </summary>
        private void UpdateSelectedTabDisplay()
        {
            if (SelectedTab != null)
            {
                SelectedTab.DisplayType = DisplayType;
                SelectedTab.SelectDefaultIfNull();
            }
        }

        #endregion // update display type

        #endregion // Private Members

        #region IDestructible

        /// <summary>
        /// Base cleanup runs first, then the comment handler and the tab message subscription are
        /// removed. After that the map, details subscription, summary, edit options, progress,
        /// location and map context are destroyed.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            if (Details?.Comments != null)
            {
                Details.Comments.CommentsReceived -= CommentsOnCommentsReceived;
            }
            Context.Messenger.Unsubscribe<SelectDetailTabMessage>(OnSelectDetailMessage);

            MapViewModel?.Destroy();
            _details?.UnSubscribe(this);
            _summary?.Destroy();
            EditOptions?.Destroy();
            EditingProgressViewModel?.Destroy();

            DestroyIncidentChildren(this.IncidentLocation);


            ((IDestructible)_mapContext)?.Destroy();

        }

        #endregion // IDestructible
    }
}
