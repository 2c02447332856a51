/*
 * Keeps the map view of one expanded incident: Initialize stores the map context and incident,
 * hides the feature layer, hands the routing action a factory for navigation requests, starts
 * showing the incident's assigned units, and centres the map on the device and incident positions.
 * It also collapses the incident's comments panel while navigating and restores the earlier state
 * afterwards, using two flags kept in step by the comments' own collapse event and by the
 * IsNavigating and IsVisible setters. Initialize must run before the other members, which read the
 * map context and incident, and Destroy removes the subscriptions made by the constructor and
 * Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.Notification;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels;

public
    class
    CadIncidentMapViewModel
    :
        ViewModelBase,
        IParameterizedViewModel<IMapContext, CadExpandedIncidentViewModel>
{
    private readonly Microsoft.Extensions.Logging.ILogger<CadIncidentMapViewModel> _logger;

    private readonly AssignedUnitsViewModel _units;
    private readonly IUiContext _context;
    private IMapContext _mapContext;

    private CadExpandedIncidentViewModel _incident;

    private ActionCommand _toggleVisibilityCommand;
    private ActionCommand _requestRouteCommand;

    private bool _isVisible;

    private bool _isNavigating;

    /// <summary>
    /// Last collapse state of the comments panel set by the user, kept while navigation forces the
    /// panel shut so it can be restored afterwards.
    /// </summary>
    private bool _areCommentsCollapsed;

    /// <summary>
    /// True while the panel is collapsed because navigation started rather than because the user
    /// collapsed it.
    /// </summary>
    private bool _areCommentsAutoCollapsed;

    public CadIncidentMapViewModel(
        Microsoft.Extensions.Logging.ILogger<CadIncidentMapViewModel> logger,
        IUiContext uiContext,
        ICadBookOnStateViewModel bookOnStateViewModel)
    {
        _logger = logger;
        _context = uiContext;

        _units = new AssignedUnitsViewModel(uiContext, bookOnStateViewModel);

        // Subscribed for the object's whole life and only removed in Destroy.
        _context.Messenger.Subscribe<IncidentDetailsDialogClosedMessage>(OnDetailsClosed); 
    }

    /// <inheritdoc />
    public
        void
        Initialize(
            IMapContext mapContext,
            CadExpandedIncidentViewModel incident)
    {
        _mapContext = mapContext;
        _incident = incident;

        _mapContext.Controller.FeatureLayerController.FeatureLayerAction.IsVisible = false;
        // Passes the factory method, not a request, so the request is built from the incident's
        // location at the moment routing asks for it; it yields null when there is no location.
        _mapContext.Controller.RoutingController.RoutingAction.SetRequest(CreateNavigationRequest);

        // add units associated with this incident
        _units.Initialize(mapContext, "MyIncidentUnits");
        // Units follow the incident's live assigned-unit collection until StopObserving in
        // Destroy.
        _units.Observe(incident.AssignedUnits.ObservableItems);

        _incident.Graphic.Layer.RequestBringToFront();

        HookCommentCollapseChanges();

        _mapContext
            .Controller
            .LocationDisplayController
            .LocationService
            .StatusUpdated += OnStatusUpdated;

        // Centres on up to two points, the last known device location and the incident location,
        // either of which may be absent.
        _mapContext.Controller.ViewpointController.SetMapCenterAsync(100, InitialMapLocations().ToArray());
    }

    public
        IMapContext
        MapContext
    {
        get
        {
            return _mapContext;
        }
    }

    public
    AssignedUnitsViewModel
    Units
    {
        get
        {
            return _units;
        }
    }

    public
        bool
        IsVisible
    {
        get
        {
            return _isVisible;
        }
        set
        {
            if (SetProperty(ref _isVisible, value))
            {
                OnIsVisibleChanged();
            }
        }
    }

    public
        bool
        IsNavigating
    {
        get
        {
            return _isNavigating;
        }
        set
        {
            if (SetProperty(ref _isNavigating, value))
            {
                OnIsNavigatingChanged();
            }
        }
    }

    public
        CadExpandedIncidentViewModel
        Incident
    {
        get
        {
            return _incident;
        }
    }

    public
        ActionCommand
        ToggleVisibilityCommand
    {
        get
        {
            // Created on first access and reused afterwards.
            return _toggleVisibilityCommand ?? (_toggleVisibilityCommand = new ActionCommand(ToggleVisibility));
        }
    }

    public
        ActionCommand
        RequestRouteCommand
    {
        get
        {
            return _requestRouteCommand ?? (_requestRouteCommand = new ActionCommand(RequestRoute, CanRequestRoute));
        }
    }

    private
        bool
        CanRequestRoute()
    {
        return false;
    }

    private
        void
        RequestRoute()
    {
        // Does nothing when the incident has been cleared or has no location.
        var location = _incident?.Location;

        if (location != null)
        {
            var request = new NavigationRequest(_incident.LocationSummary, location.Value);
            _mapContext.Controller.RoutingController.StartRoute(request);
        }
    }

    private
        void
        OnDetailsClosed(
            IncidentDetailsDialogClosedMessage message)
    {
        _incident.IsSelected = false;
        // Clears selection on the incident and on every assigned unit when the details dialog
        // closes.
        Units?.ForEach(x => x.IsSelected = false);
    }

    private
        void
        ToggleVisibility()
    {
        IsVisible = !IsVisible;
    }

    private
        void
        CommentsOnOnCollapsedChanged(
            object sender,
            EventArgs e)
    {
      // Mirrors the user's change so it survives a later navigation or visibility change.
      _areCommentsCollapsed = Incident.Comments.IsCollapsed;

      if (!_areCommentsCollapsed)
      {
        // A user expanding the panel cancels the automatic collapse, so showing the view again
        // will not re-collapse it.
        _areCommentsAutoCollapsed = false;
      }
    }

    private
        void
        OnIsNavigatingChanged()
    {
      if (IsNavigating)
      {
        var commentsCollapsed = Incident.Comments.IsCollapsed;

        // If this raised OnCollapsedChanged, the handler would overwrite the saved state with the
        // forced value, so the saved value is read first.
        Incident.Comments.SetIsCollapsedWithoutRaise(true);

        // remember the previous state
        _areCommentsCollapsed = commentsCollapsed;
        _areCommentsAutoCollapsed = true;
      }
      else
      {
        // Example: comments expanded when navigation starts, so the saved value is false and auto
        // is true; when navigation ends the panel is expanded again. If they were already
        // collapsed, the saved value is true and they stay collapsed.
        if (!_areCommentsCollapsed)
        {
          Incident.Comments.SetIsCollapsedWithoutRaise(false);
          _areCommentsCollapsed = false;
        }
        _areCommentsAutoCollapsed = false;
      }
    }

    private
        void
        OnIsVisibleChanged()
    {
        if (IsVisible)
        {
          // Collapsed if the user collapsed it or navigation collapsed it.
          Incident.Comments.SetIsCollapsedWithoutRaise(_areCommentsCollapsed || _areCommentsAutoCollapsed);
          Incident.Comments.HeaderVisible = true;
        }
        else
        {
          // While hidden the panel is expanded and its header hidden.
          Incident.Comments.SetIsCollapsedWithoutRaise(false);
          Incident.Comments.HeaderVisible = false;
        }
    }

    private
        void
        OnStatusUpdated(
            object sender,
            EventArgs e)
    {
        // Requeries the route command's CanExecute through the dispatch service each time the
        // location service reports a status change.
        _context.DispatchService.InvokeAsync(() => RequestRouteCommand.RaiseCanExecuteChanged());
    }

    private
        void
        HookCommentCollapseChanges()
    {
      if (_incident?.Comments != null)
      {
        _incident.Comments.OnCollapsedChanged += CommentsOnOnCollapsedChanged;
      }
    }

    private
        void
        UnHookCommentCollapseChanges()
    {
      if (_incident?.Comments != null)
      {
        _incident.Comments.OnCollapsedChanged -= CommentsOnOnCollapsedChanged;
      }
    }

    private
        IEnumerable<GeoCoordinate>
        InitialMapLocations()
    {
        // Any null link in the chain makes the pattern fail, so no device point is yielded.
        if (MapContext?.Controller?.LocationDisplayController?.LocationService?.LastKnownLocation is ILocation l)
        {
            yield return l.GeoCoordinate;
        }

        // Compared with true because HasValue becomes a nullable bool when the incident is null.
        if (_incident?.Location.HasValue == true)
        {
            yield return _incident.Location.Value;
        }
    }

    private
        NavigationRequest
        CreateNavigationRequest()
    {
        var location = _incident?.Location;

        if (location == null)
        {
            return null;
        }
        else
        {
            return new NavigationRequest(
                _incident.LocationSummary,
                location.Value);
        }
    }

    public
        void
        Destroy()
    {
        _units.StopObserving();

        _context.Messenger.Unsubscribe<IncidentDetailsDialogClosedMessage>(OnDetailsClosed);

        MapContext.Controller.LocationDisplayController.LocationService.StatusUpdated -= OnStatusUpdated;

        UnHookCommentCollapseChanges();

        _units.Destroy();
        // With the incident cleared, RequestRoute does nothing and CreateNavigationRequest returns
        // null.
        _incident = null;
    }
}
