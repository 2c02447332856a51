/*
 * Runs a monitoring screen that holds two panes which exclude each other: a tab detail (Detail)
 * and an address search (AddressDetail). Setting either one to a value clears the other. Map
 * selection changes, routing state, book-on state and messenger messages all feed into these two
 * properties. Tabs are rebuilt on each navigation, and the first tab is selected by default. Every
 * subscription made in the constructor is removed in Destroy, which also closes both panes and
 * destroys the map context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Mapping;
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Behaviours;
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Layers;
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Routing;
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Searching;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Base;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Mapping.ViewModels.Actions;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor
{
    public class CadMonitorViewModel : BaseNavigationViewModel, IContainBookOnState
    {
        /// <summary>
        /// Held in a field so that Destroy can release it and set it to null after the handlers are
        /// detached.
        /// </summary>
        private IMapContext _mapContext;
        private MonitorDisplayType _displayType;
        private BaseMonitorTabViewModel _selectedTab;
        /// <summary>
        /// The single open tab detail. It may come from a map selection, a messenger message or the
        /// layers chooser.
        /// </summary>
        private ITabDetail _detail;
        private AddressSearchRootViewModel _addressDetail;
        private readonly ICadBookOnStateViewModel _bookOnState;
        /// <summary>
        /// Derived only from the routing controller's current route state; never set from outside.
        /// </summary>
        private bool _isNavigating;

        public CadMonitorViewModel(
            ILogger<CadMonitorViewModel> logger,
            IUiContext uiContext,
            IMapContext mapContext,
            ICadBookOnStateViewModel bookOnState) : base(logger, uiContext)
        {
            _mapContext = mapContext;
            _bookOnState = bookOnState;
            Tabs = new List<BaseMonitorTabViewModel>();
            SideListVisibility = new AutoExpandCollapseBehaviour(true);

            // Each of these event and messenger subscriptions has a matching removal in Destroy.
            _bookOnState.StateChanged += BookOnStateOnStateChanged;

            _uiContext.Messenger.Subscribe<CloseTabDetailMessage>(OnTabDetailClosed);
            _uiContext.Messenger.Subscribe<OpenTabDetailMessage>(OnTabDetailOpened);
            _uiContext.Messenger.Subscribe<OpenMonitorTabMessage>(OnTabOpened);

            _mapContext.Controller.GraphicsLayerController.SelectionChanged += GraphicsLayerControllerOnSelectionChanged;
            _mapContext.Controller.RoutingController.StateChange += RoutingControllerOnStateChange;

            // Puts an address search entry into the map controller's action list; running it calls
            // AddressSearch.
            var addressSearchAction = new MapActionViewModel(Resources.Cad_AddressSearch, "IconLocation", CreateCommand(UserAction.CadAddressSearchRootViewModel_AddressSearch, AddressSearch));
            _mapContext.Controller.ActionController.Actions.Add(addressSearchAction);

            _mapContext.Controller.FeatureLayerController.ControlLayersCommand =
                CreateCommand(UserAction.CadMonitorViewModel_ControlLayers, ChooseLayers);

            _mapContext.Controller.SetMapInitialLocation();
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            // The tab list is replaced on each navigation. Its order comes from
            // GenerateMonitorTabs.
            Tabs?.ForEach(x => x.Destroy());
            Tabs = GenerateMonitorTabs(_uiContext, MapContext, NavigationContext).ToList();
            RaisePropertyChanged(nameof(Tabs));
            // If this changes the selection, OnSelectedTabChanged runs CloseDetail, so no earlier
            // detail survives navigation.
            SelectedTab = Tabs?.FirstOrDefault();
        }

        public ICadBookOnStateViewModel BookOnState => _bookOnState;

        public MonitorDisplayType DisplayType
        {
            get => _displayType;
            set
            {
                // The new display type is pushed to the tabs only when SetProperty reports a
                // change.
                if (SetProperty(ref _displayType, value))
                {
                    OnDisplayTypeChanged();
                }
            }
        }

        public AutoExpandCollapseBehaviour SideListVisibility { get; }

        public bool IsNavigating
        {
            get => _isNavigating;
            private set
            {
                if (SetProperty(ref _isNavigating, value))
                {
                    OnIsNavigatingChanged();
                }
            }
        }

        public IMapContext MapContext
        {
            get => _mapContext;
            private set => SetProperty(ref _mapContext, value);
        }

        public List<BaseMonitorTabViewModel> Tabs { get; private set; }

        public BaseMonitorTabViewModel SelectedTab
        {
            get => _selectedTab;
            set
            {
                if (SetProperty(ref _selectedTab, value))
                {
                    OnSelectedTabChanged();
                }
            }
        }

        public ITabDetail Detail
        {
            get => _detail;
            private set
            {
                var oldDetail = _detail;
                // The previous value is captured before SetProperty so that OnDetailChanged can
                // close it.
                if (SetProperty(ref _detail, value))
                {
                    OnDetailChanged(oldDetail, value);
                }
            }
        }

        public AddressSearchRootViewModel AddressDetail
        {
            get => _addressDetail;
            set
            {
                var oldValue = _addressDetail;
                if (SetProperty(ref _addressDetail, value))
                {
                    OnAddressDetailChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// This is a computed value, so OnDetailChanged and OnAddressDetailChanged raise its change
        /// notification by hand.
        /// </summary>
        public bool HasDetail => Detail != null || AddressDetail != null;

        private void AddressSearch()
        {
            // Pressing the action again while a search pane is open keeps that pane rather than
            // creating a new one.
            if (AddressDetail != null)
            {
                return;
            }

            var addressSearchRootViewModel = _uiContext.ParameterizedViewModelFactory.CreateViewModel<AddressSearchRootViewModel, IMapContext>(MapContext);
            // Setting this runs CloseDetail through OnAddressDetailChanged, which removes any open
            // tab detail.
            AddressDetail = addressSearchRootViewModel;
        }

        private void ChooseLayers()
        {
            // Unlike OpenDetail, this leaves the map selection in place. Setting Detail still
            // closes any address search.
            Detail = _uiContext.ParameterizedViewModelFactory.CreateViewModel<LayersAndBasemapsViewModel, IMapController>(_mapContext.Controller);
        }

        private static IEnumerable<BaseMonitorTabViewModel> GenerateMonitorTabs(IUiContext uiContext, IMapContext mapContext, INavigationContext navigationContext)
        {
            // The order of yields matters: OnNavigatedTo selects the first tab yielded.
            yield return uiContext.ParameterizedViewModelFactory.CreateViewModel<MyIncidentsTabViewModel, IMapContext, INavigationContext>(mapContext, navigationContext);
            yield return uiContext.ParameterizedViewModelFactory.CreateViewModel<MonitorTabViewModel, IMapContext, INavigationContext>(mapContext, navigationContext);
        }

        private void GraphicsLayerControllerOnSelectionChanged(object sender, EventArgs e)
        {
            // The selection is read through the selected tab. If that tab does not implement the
            // map item collection, map selection changes are ignored.
            if (SelectedTab is ICadMapItemCollection<ICadMonitorMapItem> mapItemCollection)
            {
                var selectedItems = mapItemCollection.GetSelectedItems();
                if (selectedItems.Count == 0)
                {
                    // A detail that is not a map item, such as one opened by message, stays open
                    // when the map selection empties.
                    if (Detail != null && Detail.IsMapItem)
                    {
                        // Only close details that are currently a map item
                        Detail = null;
                    }
                }
                else if (selectedItems.Count == 1)
                {
                    var taskSelected = selectedItems.First();
                    Detail = taskSelected.GetDetails();
                }
                else
                {
                    // Two or more selected items are shown as one group detail. For example, three
                    // selected items give one CadSelectionGroupViewModel over all three.
                    Detail = new CadSelectionGroupViewModel(_uiContext.LoggerFactory.CreateLogger<CadSelectionGroupViewModel>(), _uiContext, MapContext, selectedItems);
                }
            }
        }

        private void RoutingControllerOnStateChange(object sender, EventArgs e)
        {
            var currentRoute = _mapContext.Controller.RoutingController.CurrentRoute;
            // If there is no current route, the comparison is against null and gives false, so
            // IsNavigating is false.
            IsNavigating = currentRoute?.State == RoutingState.Navigating;
        }

        private void OnIsNavigatingChanged()
        {
            if (IsNavigating)
            {
                // Address search is dropped when navigation starts. This happens after
                // IsNavigating is already true, so the old pane's Destroy receives false.
                AddressDetail = null;
                SideListVisibility.AutoCollapse();
            }
            else
            {
                SideListVisibility.AutoExpand();
            }
        }

        private void OnDetailChanged(ITabDetail oldDetail, ITabDetail newDetail)
        {
            // The old detail is closed before the new one is opened.
            oldDetail?.OnDetailsClosed();
            newDetail?.OnDetailsOpened();
            if (newDetail != null)
            {
                // Opening a detail removes the address search. Setting it to null here does not
                // call CloseDetail, so the two setters do not recurse.
                AddressDetail = null;
            }

            RaisePropertyChanged(nameof(HasDetail));
        }

        private void OnAddressDetailChanged(AddressSearchRootViewModel oldDetail, AddressSearchRootViewModel newDetail)
        {
            // The flag passed is the negation of IsNavigating: false while navigating, true
            // otherwise.
            oldDetail?.Destroy(!IsNavigating);
            if (newDetail != null)
            {
                CloseDetail();
            }

            RaisePropertyChanged(nameof(HasDetail));
        }

        private void OnTabOpened(OpenMonitorTabMessage message)
        {
            // Tabs are matched by exact runtime type. If nothing matches, or the message comes
            // before OnNavigatedTo has filled Tabs, SelectedTab becomes null and the detail is
            // closed.
            SelectedTab = Tabs.FirstOrDefault(x => x.GetType() == message.TabType);
        }

        private void OnTabDetailOpened(OpenTabDetailMessage message)
        {
            // Only the instance that is the current target of "CadMainRegion" acts on the message;
            // all other instances ignore it.
            if (_uiContext.NavigationService.IsCurrentNavigationTarget("CadMainRegion", this))
            {
                OpenDetail(message.Detail);
            }
        }

        private void OpenDetail(ITabDetail detail)
        {
            // For a detail that is not a map item, the selection is cleared first so that a map
            // selection does not stay beside it. The check in
            // GraphicsLayerControllerOnSelectionChanged keeps such a detail from being closed when
            // the selection empties.
            if (!detail.IsMapItem)
            {
                _mapContext.Controller.GraphicsLayerController.ClearSelected();
            }

            Detail = detail;
        }

        private void OnTabDetailClosed(CloseTabDetailMessage message)
        {
            if (_uiContext.NavigationService.IsCurrentNavigationTarget("CadMainRegion", this))
            {
                // The two panes are checked one after the other, so a single message can close
                // both.
                if (message.ShouldCloseTab(Detail))
                {
                    Detail = null;
                }

                if (message.ShouldCloseTab(AddressDetail))
                {
                    AddressDetail = null;
                }
            }
        }

        private void BookOnStateOnStateChanged(object sender, EventArgs e)
        {
            // Booking off closes the tab detail and clears the map selection. An open address
            // search is left as it is.
            if (!_bookOnState.IsBookedOn)
            {
                CloseDetail();
            }
        }

        private void OnSelectedTabChanged()
        {
            // Switching tabs discards the detail and the selection, because both belong to the
            // previous tab.
            CloseDetail();
        }

        private void CloseDetail()
        {
            // The map selection is cleared first and Detail is then set to null, so the map and
            // the pane end up in the same state.
            _mapContext.Controller.GraphicsLayerController.ClearSelected();
            Detail = null;
        }

        private void OnDisplayTypeChanged()
        {
            // Every tab gets the new display type, and an open group detail is asked to close its
            // details.
            Tabs.ForEach(x => x.DisplayType = DisplayType);
            if (Detail is CadSelectionGroupViewModel detail)
            {
                detail.CloseDetails();
            }
        }

        public override void Destroy()
        {
            base.Destroy();

            _bookOnState.StateChanged -= BookOnStateOnStateChanged;

            _uiContext.Messenger.Unsubscribe<CloseTabDetailMessage>(OnTabDetailClosed);
            _uiContext.Messenger.Unsubscribe<OpenTabDetailMessage>(OnTabDetailOpened);
            _uiContext.Messenger.Unsubscribe<OpenMonitorTabMessage>(OnTabOpened);

            _mapContext.Controller.GraphicsLayerController.SelectionChanged -= GraphicsLayerControllerOnSelectionChanged;
            _mapContext.Controller.RoutingController.StateChange -= RoutingControllerOnStateChange;

            // Tabs are destroyed and the panes closed before the map context, so OnDetailsClosed
            // and the address pane's Destroy still run normally. The map context is destroyed and
            // nulled last.
            Tabs?.ForEach(x => x.Destroy());
            Tabs?.Clear();
            Detail = null;
            AddressDetail = null;
            _mapContext?.Destroy();
            _mapContext = null;
        }
    }
}
