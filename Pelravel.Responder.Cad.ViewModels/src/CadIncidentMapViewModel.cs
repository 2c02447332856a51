/*
 * Shows one expanded incident on a map. Initialize hooks this view model to the map context's
 * selection and routing events and to the incident's update event, sets up the route command, the
 * comments and the assigned-units layer, and then centres the map. Graphics selection becomes the
 * Detail panel: none, one item's own details, or a group, and the old detail is always closed
 * before the new one opens. Routing state drives IsNavigating, which collapses the comments while
 * navigating and restores them afterwards. Destroy must follow Initialize to remove the handlers
 * it added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels;

/// <summary>
/// The cad incident map
/// </summary>
public class CadIncidentMapViewModel : ViewModelBase, IParameterizedViewModel<IMapContext, CadExpandedIncidentViewModel>
{
    /// <summary>
    /// Layer name given to the assigned units when they are initialized, so their graphics sit on
    /// their own layer of the shared map.
    /// </summary>
    public const string MapLayerName = "MyIncidentUnits";
        
    private readonly ILogger<CadIncidentMapViewModel> _logger;
    private readonly CadIncidentMapComments _comments;
    private readonly AssignedUnitsViewModel _units;
    private readonly IUiContext _context;
    
    private IMapContext _mapContext;
    private CadExpandedIncidentViewModel _incident;
    private bool _isVisible;
    private bool _isNavigating;
    private ITabDetail _detail;
    /// <summary>
    /// Collapse state captured when navigation starts, so it can be put back when navigation ends.
    /// </summary>
    private bool _wereCommentsCollapsed;
    /// <summary>
    /// Set when the comments' collapse state changes while navigating; only ever set to true, so
    /// once set the comments are never re-expanded automatically for the rest of this instance's
    /// life.
    /// </summary>
    private bool _hasUserExpandedComments;

    /// <summary>
    /// Initializes a new instance of the <see cref="CadIncidentMapViewModel"/> class.
    /// </summary>
    /// <param name="logger">The logger.</param>
    /// <param name="uiContext">The ui context.</param>
    public CadIncidentMapViewModel(ILogger<CadIncidentMapViewModel> logger, IUiContext uiContext,
        Notification.ICadBookOnStateViewModel bookOnStateViewModel)
    {
        _logger = logger;
        _context = uiContext;
        _units = new AssignedUnitsViewModel(uiContext, bookOnStateViewModel);
        _comments = new CadIncidentMapComments();
    }

    /// <summary>
    /// Initializes the specified map context.
    /// </summary>
    /// <param name="mapContext">The map context.</param>
    /// <param name="incident">The incident.</param>
    public void Initialize(IMapContext mapContext, CadExpandedIncidentViewModel incident)
    {
        _mapContext = mapContext;
        _incident = incident;
        // Each subscription made here is removed in Destroy; the incident's handler is removed
        // only when _incident is not null.
        _mapContext.Controller.GraphicsLayerController.SelectionChanged += GraphicsLayerControllerOnSelectionChanged;
        _incident.IncidentUpdated += IncidentOnIncidentUpdated;
        _mapContext.Controller.RoutingController.StateChange += RoutingControllerOnStateChange;
        _mapContext.Controller.FeatureLayerController.FeatureLayerAction.IsVisible = false;
            
        // configure the route command.
        _mapContext.Controller.RoutingController.RoutingAction.SetRequest(CreateNavigationRequest, CanNavigate);
            
        _comments.Initialize(_incident.Details.Comments);
        _units.Initialize(mapContext, MapLayerName);
        // The units follow the incident's observable assigned-units collection, so units added to
        // or removed from the incident update the layer.
        _units.Observe(incident.AssignedUnits.ObservableItems);

        // Layer can be null, so the high-priority configuration is skipped in that case.
        _units.Layer?.ConfigureHighPriorityUnitLayer();
            
        // Brings IsNavigating in line with any route already in progress, because StateChange only
        // fires on later changes.
        UpdateIsNavigating();

        // InitialMapLocations yields zero, one or two points (device location, then incident
        // location), so the map centres on whichever of them exist.
        _mapContext.Controller.ViewpointController.SetMapCenterAsync(100, InitialMapLocations().ToArray());
    }

    /// <summary>
    /// Gets the map context.
    /// </summary>
    public IMapContext MapContext => _mapContext;

    /// <summary>
    /// Gets the comments.
    /// </summary>
    public CadIncidentMapComments Comments => _comments;

    /// <summary>
    /// Gets the assigned units.
    /// </summary>
    public AssignedUnitsViewModel Units => _units;

    /// <summary>
    /// Gets or sets a value indicating whether this instance is visible.
    /// </summary>
    public bool IsVisible
    {
        get => _isVisible;
        set
        {
            // SetProperty returns true only when the value actually changed, so setting the same
            // value does not clear the selection.
            if (SetProperty(ref _isVisible, value))
            {
                OnIsVisibleChanged();
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is navigating.
    /// </summary>
    public bool IsNavigating
    {
        get => _isNavigating;
        set
        {
            if (SetProperty(ref _isNavigating, value))
            {
                OnIsNavigatingChanged();
            }
        }
    }

    /// <summary>
    /// Gets the incident.
    /// </summary>
    public CadExpandedIncidentViewModel Incident => _incident;

    /// <summary>
    /// Gets or sets the detail.
    /// </summary>
    public ITabDetail Detail
    {
        get => _detail;
        set
        {
            // Captured before SetProperty replaces the field, so OnDetailChanged can close the
            // previous detail.
            var oldDetail = _detail;
            if (SetProperty(ref _detail, value))
            {
                OnDetailChanged(oldDetail, value);
            }
        }
    }

    /// <summary>
    /// Called when [routing controller state change].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
    private void RoutingControllerOnStateChange(object? sender, EventArgs e)
    {
        // Any routing state change re-derives IsNavigating from the current route, and the setter
        // reacts only if the value flips.
        UpdateIsNavigating();
    }

    /// <summary>
    /// Called when [incident on incident updated].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
    private void IncidentOnIncidentUpdated(object? sender, EventArgs e)
    {
        ((ActionCommandBase)_mapContext.Controller.RoutingController.RoutingAction.Command)?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Toggles the visibility.
    /// </summary>
    private void ToggleVisibility()
    {
        // Goes through the property setter so the change notification and selection clearing both
        // happen.
        IsVisible = !IsVisible;
    }
        
    /// <summary>
    /// Updates the navigating.
    /// </summary>
    private void UpdateIsNavigating()
    {
        var route = _mapContext.Controller.RoutingController.CurrentRoute;
        // No current route counts as not navigating.
        IsNavigating = route?.State == RoutingState.Navigating;
    }

    /// <summary>
    /// Called when [navigating changed].
    /// </summary>
    private void OnIsNavigatingChanged()
    {
        if (IsNavigating)
        {
            // Example: comments expanded (false) when navigation starts, so they are collapsed and
            // false is saved; when navigation stops and nothing changed them meanwhile, they are
            // expanded again.
            _wereCommentsCollapsed = _comments.AreCommentCollapsed;
            _comments.AreCommentCollapsed = true;
            // Registered after forcing the collapse, so the automatic change above is not counted
            // as the user's.
            _comments.RegisterPropertyChangeEvent(nameof(CadIncidentMapComments.AreCommentCollapsed), OnCommentsCollapsed);
        }
        else
        {
            // Removed before the restore below, so restoring the comments does not set
            // _hasUserExpandedComments.
            _comments.RemovePropertyChangeEvent(nameof(CadIncidentMapComments.AreCommentCollapsed), OnCommentsCollapsed);
            // Expands only if the comments were open before navigation and their state was not
            // changed while navigating.
            if (!_wereCommentsCollapsed && !_hasUserExpandedComments)
            {
                _comments.AreCommentCollapsed = false;
            }
        }
    }

    private void OnCommentsCollapsed(object? sender, PropertyChangedEventArgs e)
    {
        // Any change to the collapse state during navigation counts, whether it expands or
        // collapses the comments.
        _hasUserExpandedComments = true;
    }

    /// <summary>
    /// Called when [is visible changed].
    /// </summary>
    private void OnIsVisibleChanged()
    {
        // Any change of visibility drops the current graphics selection.
        MapContext.Controller.GraphicsLayerController.ClearSelected();
    }
        
    /// <summary>
    /// Gets the initial map locations.
    /// </summary>
    /// <returns></returns>
    private IEnumerable<GeoCoordinate> InitialMapLocations()
    {
        // Each link of the chain may be null; then the device location is simply left out.
        var location = _mapContext?.Controller?.LocationDisplayController?.LocationService?.LastKnownLocation;
        if (location != null)
        {
            yield return location.GeoCoordinate;
        }

        if (_incident?.Location != null)
        {
            yield return _incident.Location.Value;
        }
    }

    /// <summary>
    /// Determines whether this instance [can navigate].
    /// </summary>
    /// <returns>
    ///   <c>true</c> if this instance [can navigate]; otherwise, <c>false</c>.
    /// </returns>
    private bool CanNavigate()
    {
        // Also serves as the route command's can-execute check, re-queried whenever the incident
        // is updated.
        return _incident != null && _incident.Location.HasValue;
    }

    /// <summary>
    /// Creates the navigation request.
    /// </summary>
    /// <returns></returns>
    private NavigationRequest? CreateNavigationRequest()
    {
        var location = _incident?.Location;
        if (location == null)
        {
            return null;
        }

        // Pairs the incident's location summary with its coordinate; a null return means there is
        // nothing to navigate to.
        return new NavigationRequest(_incident.LocationSummary, location.Value);
    }

    /// <summary>
    /// Called when [selected items changed].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="eventArgs">The <see cref="EventArgs" /> instance containing the event data.</param>
    private void GraphicsLayerControllerOnSelectionChanged(object? sender, EventArgs eventArgs)
    {
        // Guards against selection events arriving before Initialize or after Destroy has cleared
        // _incident.
        if (_incident == null || _mapContext == null)
        {
            return;
        }

        // The selection is read from the incident rather than from the event, so the count below
        // decides which panel to show.
        var selectedItems = _incident.GetSelectedItems();

        // when we have not selected an item, close the details panel.
        if (selectedItems.Count == 0)
        {
            // Setting null goes through the setter, so the previously open detail is closed.
            Detail = null;
            return;
        }
            
        // when we have only one item, display its detail panel
        if (selectedItems.Count == 1)
        {
            var cadMonitorItem = selectedItems.First();
            // Exactly one selected item, for example a single assigned unit, shows that item's own
            // details.
            Detail = cadMonitorItem.GetDetails();
        }
        // otherwise display a selection group view model
        else
        {
            // Two or more selected items share one group panel built from the map context and the
            // whole selection.
            Detail = new CadSelectionGroupViewModel(MapContext, selectedItems);
        }
    }

    /// <summary>
    /// Called when [detail changed].
    /// </summary>
    /// <param name="oldDetail">The old detail.</param>
    /// <param name="newDetail">The new detail.</param>
    private void OnDetailChanged(ITabDetail? oldDetail, ITabDetail? newDetail)
    {
        // Either side may be null: null to a detail only opens, a detail to null only closes.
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
    /// Destroys this instance.
    /// </summary>
    public void Destroy()
    {
        // Uses _mapContext without a null check, so Initialize must have run first.
        _mapContext.Controller.GraphicsLayerController.SelectionChanged -= GraphicsLayerControllerOnSelectionChanged;
        _mapContext.Controller.RoutingController.StateChange -= RoutingControllerOnStateChange;
        
        // Stops following the assigned-units collection before the units are destroyed.
        _units.StopObserving();
        _units.Destroy();
            
        // Removes the navigation handler in case navigation was still active when the view closed.
        _comments.RemovePropertyChangeEvent(nameof(CadIncidentMapComments.AreCommentCollapsed), OnCommentsCollapsed);
        _comments.Destroy();

        if (_incident != null)
        {
            _incident.IncidentUpdated -= IncidentOnIncidentUpdated;
            // Clearing the incident makes a late selection event return early in the selection
            // handler.
            _incident = null!;
        }
    }
}
