/*
 * Hosts the CAD monitor: three tabs built from the shared map context, plus one optional detail
 * pane. Messenger messages open or close the detail, switch tabs and start routes. A change in
 * book-on state clears the detail when the user is booked off. Every change to Detail goes through
 * its setter, which closes the old detail and opens the new one. Destroy undoes every
 * subscription, then destroys the tabs and the map context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadMonitorViewModel : ViewModelNavigationBase
{
    private readonly ILogger<CadMonitorViewModel> _logger;
    private readonly IUiContext _uiContext;
    private IMapContext _mapContext;
    private BaseMonitorTabViewModel _selectedTab;
    /// <summary>
    /// This is the detail currently shown. Assign it only through Detail so the open and close
    /// callbacks fire.
    /// </summary>
    private ITabDetail _detail;
    private readonly ICadBookOnStateViewModel _bookOnState;

    public CadMonitorViewModel(ILogger<CadMonitorViewModel> logger, IUiContext uiContext, IMapContext mapContext,
        ICadBookOnStateViewModel bookOnState)
    {
        _logger = logger;
        _uiContext = uiContext;
        _mapContext = mapContext;
        _bookOnState = bookOnState;

        // ToList runs the iterator once, so each tab view model is created exactly once;
        // enumerating GenerateMonitorTabs again would create new instances.
        Tabs = GenerateMonitorTabs(uiContext, mapContext).ToList();
        // The first generated tab, My incidents, starts selected.
        SelectedTab = Tabs?.FirstOrDefault();

        _bookOnState.StateChanged += BookOnStateOnStateChanged;

        _uiContext.Messenger.Subscribe<CloseTabDetailMessage>(OnTabDetailClosed);
        _uiContext.Messenger.Subscribe<OpenTabDetailMessage>(OnTabDetailOpened);
        _uiContext.Messenger.Subscribe<OpenMonitorTabMessage>(OnTabOpened);
        _uiContext.Messenger.Subscribe<RequestNavigationMessage>(OnNavigationRequested);

        mapContext.Controller.SetMapInitialLocation();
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
            // OnDetailChanged needs both.
            var oldDetail = _detail;
            // The callbacks run only when SetProperty reports a change, so assigning the same
            // detail again does not reopen it.
            if (SetProperty(ref _detail, value)) OnDetailChanged(oldDetail, value);
        }
    }

    /// <summary>
    /// The yield order sets the tab order: My incidents, Monitor, Search.
    /// </summary>
    private static IEnumerable<BaseMonitorTabViewModel> GenerateMonitorTabs(IUiContext uiContext,
        IMapContext mapContext)
    {
        yield return uiContext.ParameterizedViewModelFactory.CreateViewModel<MyIncidentsTabViewModel, IMapContext>(
            mapContext);
        yield return uiContext.ParameterizedViewModelFactory.CreateViewModel<MonitorTabViewModel, IMapContext>(
            mapContext);
        yield return uiContext.ParameterizedViewModelFactory.CreateViewModel<SearchTabViewModel, IMapContext>(
            mapContext);
    }

    private void OnDetailChanged(ITabDetail oldDetail, ITabDetail newDetail)
    {
        // The old detail is closed before the new one opens. A null on either side is skipped, so
        // clearing only closes and a first open only opens.
        oldDetail?.OnDetailsClosed();
        newDetail?.OnDetailsOpened();
    }

    private void OnTabOpened(OpenMonitorTabMessage message)
    {
        // This matches the exact runtime type, so a subclass of the requested type does not match;
        // if nothing matches, SelectedTab becomes null.
        SelectedTab = Tabs.FirstOrDefault(x => x.GetType() == message.TabType);
    }

    private void OnTabDetailOpened(OpenTabDetailMessage message)
    {
        // Detail messages are ignored unless this view model is the current target of
        // "CadMainRegion".
        if (_uiContext.NavigationService.IsCurrentNavigationTarget("CadMainRegion", this))
            Detail = message.Detail;
    }

    private void OnTabDetailClosed(CloseTabDetailMessage message)
    {
        if (!_uiContext.NavigationService.IsCurrentNavigationTarget("CadMainRegion", this)) return;
        // A close message naming a detail closes it only if that detail is still shown, so a late
        // close for a replaced detail does nothing. A message with no detail closes whatever is
        // open.
        if (message.Detail != null)
        {
            if (Equals(message.Detail, Detail)) Detail = null;
        }
        else
        {
            Detail = null;
        }
    }

    private void OnNavigationRequested(RequestNavigationMessage message)
    {
        MapContext.Controller.RoutingController.StartRoute(message.Request);
    }


    private void BookOnStateOnStateChanged(object sender, EventArgs e)
    {
        // Booking off clears the detail through the setter, which calls its OnDetailsClosed.
        if (!_bookOnState.IsBookedOn) Detail = null;
    }

    public override void Destroy()
    {
        base.Destroy();

        _bookOnState.StateChanged -= BookOnStateOnStateChanged;

        _uiContext.Messenger.Unsubscribe<CloseTabDetailMessage>(OnTabDetailClosed);
        _uiContext.Messenger.Unsubscribe<OpenTabDetailMessage>(OnTabDetailOpened);
        _uiContext.Messenger.Unsubscribe<OpenMonitorTabMessage>(OnTabOpened);
        _uiContext.Messenger.Unsubscribe<RequestNavigationMessage>(OnNavigationRequested);

        Tabs?.ForEach(x => x.Destroy());
        Tabs?.Clear();
        // Setting Detail to null calls OnDetailsClosed on the open detail before teardown
        // finishes.
        Detail = null;

        MapContext?.Destroy();
        // MapContext is destroyed last, after the tabs that were built from it.
        MapContext = null;
    }
}
