/*
 * Runs the monitor screen, which has three tabs and one detail pane that every tab shares. The
 * detail pane is driven by map selection, by messenger messages and by the unit's book-on state.
 * The constructor builds and selects the tabs, attaches all handlers and then sets the map's
 * initial location. The Detail setter calls the closing hook on the old detail and the opening
 * hook on the new one. Destroy detaches every handler the constructor attached before it tears
 * down the tabs, the detail and the map context, so no late event can set Detail during teardown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadMonitorViewModel : ViewModelNavigationBase
{
    private readonly ILogger<CadMonitorViewModel> _logger;
    private readonly IUiContext _uiContext;
    private readonly ICadBookOnStateViewModel _bookOnState;
    private IMapContext _mapContext;
    private BaseMonitorTabViewModel _selectedTab;
    private ITabDetail _detail;

    public CadMonitorViewModel(ILogger<CadMonitorViewModel> logger,
                               IUiContext uiContext,
                               IMapContext mapContext,
                               ICadBookOnStateViewModel bookOnState)
    {
        _logger = logger;
        _uiContext = uiContext;
        _mapContext = mapContext;
        _bookOnState = bookOnState;

        // ToList runs the iterator once and keeps those instances. Enumerating GenerateMonitorTabs
        // again would ask the factory for new view models.
        Tabs = GenerateMonitorTabs(uiContext, mapContext).ToList();
        // The first tab yielded is MyIncidentsTabViewModel, so that tab is selected by default.
        SelectedTab = Tabs?.FirstOrDefault();

        _bookOnState.StateChanged += BookOnStateOnStateChanged;
        _uiContext.Messenger.Subscribe<CloseTabDetailMessage>(OnTabDetailClosed);
        _uiContext.Messenger.Subscribe<OpenTabDetailMessage>(OnTabDetailOpened);
        _uiContext.Messenger.Subscribe<OpenMonitorTabMessage>(OnTabOpened);
        _uiContext.Messenger.Subscribe<RequestNavigationMessage>(OnNavigationRequested);

        _mapContext.Controller.GraphicsLayerController.SelectionChanged += GraphicsLayerControllerOnSelectionChanged;
        _mapContext.Controller.SetMapInitialLocation();
    }

    public IMapContext MapContext
    {
        get => _mapContext;
        private set => SetProperty(ref _mapContext, value);
    }

    public List<BaseMonitorTabViewModel> Tabs { get; }

    public BaseMonitorTabViewModel SelectedTab
    {
        get => _selectedTab;
        set => SetProperty(ref _selectedTab, value);
    }

    public ITabDetail Detail
    {
        get => _detail;
        private set
        {
            // The old value is captured before SetProperty overwrites the field, because
            // OnDetailChanged needs both values. The hooks run only when SetProperty reports a
            // change, so assigning the detail that is already current does not reopen it.
            var previousDetail = _detail;
            if (SetProperty(ref _detail, value))
            {
                OnDetailChanged(previousDetail, value);
            }
        }
    }

    /// <summary>
    /// The yield order sets the tab order and which tab starts selected.
    /// </summary>
    private static IEnumerable<BaseMonitorTabViewModel> GenerateMonitorTabs(IUiContext uiContext,
                                                                            IMapContext mapContext)
    {
        yield return uiContext.ParameterizedViewModelFactory.CreateViewModel<MyIncidentsTabViewModel, IMapContext>(mapContext);
        yield return uiContext.ParameterizedViewModelFactory.CreateViewModel<MonitorTabViewModel, IMapContext>(mapContext);
        yield return uiContext.ParameterizedViewModelFactory.CreateViewModel<SearchTabViewModel, IMapContext>(mapContext);
    }

    /// <summary>
    /// Only a selected tab that implements ICadMonitorItemCollection drives the detail. For any
    /// other tab, a selection change leaves Detail as it is. For example, 0 selected items clears
    /// the detail, 1 item shows that item's own details, and 3 items show a group view model
    /// holding all three.
    /// </summary>
    private void GraphicsLayerControllerOnSelectionChanged(object sender, EventArgs e)
    {
        if (SelectedTab is ICadMonitorItemCollection monitorTab)
        {
            var selectedItems = monitorTab.GetSelectedItems();

            if (selectedItems.Count == 0)
            {
                Detail = null;
            }
            else if (selectedItems.Count == 1)
            {
                var item = selectedItems.First();
                Detail = item.GetDetails();
            }
            else
            {
                Detail = new CadSelectionGroupViewModel(MapContext, selectedItems);
            }
        }
    }

    /// <summary>
    /// The old detail is closed before the new one is opened. Either step is skipped when its side
    /// is null.
    /// </summary>
    private void OnDetailChanged(ITabDetail oldDetail,
                                 ITabDetail newDetail)
    {
        if (oldDetail != null)
        {
            oldDetail.OnDetailsClosed();
        }

        if (newDetail != null)
        {
            newDetail.OnDetailsOpened();
        }
    }

    /// <summary>
    /// The match is on exact runtime type, so a subclass of the requested type is not found. With
    /// no match, SelectedTab becomes null.
    /// </summary>
    private void OnTabOpened(OpenMonitorTabMessage message)
    {
        SelectedTab = Tabs.FirstOrDefault(x => x.GetType() == message.TabType);
    }

    private void OnTabDetailOpened(OpenTabDetailMessage message)
    {
        // Messages are ignored unless this view model is the current target in "CadMainRegion", so
        // a hidden monitor does not change its detail.
        if (_uiContext.NavigationService.IsCurrentNavigationTarget("CadMainRegion", this))
        {
            Detail = message.Detail;
        }
    }

    private void OnTabDetailClosed(CloseTabDetailMessage message)
    {
        if (_uiContext.NavigationService.IsCurrentNavigationTarget("CadMainRegion", this))
        {
            // A message without a detail closes whatever is shown. A message with a detail closes
            // only a matching current detail, so a stale close cannot dismiss a newer one.
            if (null != message.Detail)
            {
                // if a message detail exists, only close the message if we have have that detail view currently.
                if (message.Detail.Equals(Detail))
                {
                    Detail = null;
                }
            }
            else
            {
                Detail = null;
            }
        }
    }

    private void OnNavigationRequested(RequestNavigationMessage message)
    {
        // Unlike the detail messages, route requests are forwarded whether or not this screen is
        // the current navigation target.
        MapContext.Controller.RoutingController.StartRoute(message.Request);
    }

    private void BookOnStateOnStateChanged(object sender, EventArgs e)
    {
        // Losing book-on clears the detail, which runs its closing hook through the Detail setter.
        if (!_bookOnState.IsBookedOn)
        {
            Detail = null;
        }
    }

    public override void Destroy()
    {
        base.Destroy();

        _bookOnState.StateChanged -= BookOnStateOnStateChanged;
        _uiContext.Messenger.Unsubscribe<CloseTabDetailMessage>(OnTabDetailClosed);
        _uiContext.Messenger.Unsubscribe<OpenTabDetailMessage>(OnTabDetailOpened);
        _uiContext.Messenger.Unsubscribe<OpenMonitorTabMessage>(OnTabOpened);
        _uiContext.Messenger.Unsubscribe<RequestNavigationMessage>(OnNavigationRequested);

        // This uses the field because MapContext is still set at this point. It is only nulled at
        // the end.
        _mapContext.Controller.GraphicsLayerController.SelectionChanged -= GraphicsLayerControllerOnSelectionChanged;

        Tabs?.ForEach(x => x.Destroy());
        Tabs?.Clear();

        // This runs after the tabs are destroyed and still calls OnDetailsClosed on any open
        // detail.
        Detail = null;

        // The map context goes last because the tabs and the selection handler were built on it.
        MapContext?.Destroy();
        MapContext = null;
    }
}
