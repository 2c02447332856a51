/*
 * Shows one incident on a map together with its assigned units and, when routing is permitted,
 * offers a get-directions action. Initialize must run first. It stores the map context and
 * incident, adds the action and its event hooks, starts the units layer observing the incident's
 * assigned units and centers the map. IsNavigating mirrors the routing controller's current route,
 * and the action's availability is re-checked whenever the incident updates. Destroy detaches the
 * event handlers, stops and destroys the units view model and drops the incident reference.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.App.ViewModels.Cad.Units;
using Pelravel.Responder.Core.Mapping.Services;
using Pelravel.Responder.Core.Mapping.Services.Permissions;
using Pelravel.Responder.Core.Mapping.ViewModels.Actions;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Map
{
    public class CadIncidentMapViewModel : BaseLoggingViewModel,
        IParameterizedViewModel<IMapContext, ICadExpandedIncidentViewModel> 
    {
        /// <summary>
        /// Layer name handed to the assigned-units view model when it is initialized.
        /// </summary>
        public const string MapLayerName = "MyIncidentUnits";
        private readonly AssignedUnitsViewModel _units;
        private readonly IMappingPermissions _mappingPermissions;
        private IMapContext _mapContext;
        private ICadExpandedIncidentViewModel _incident;
        private bool _isNavigating;
        private MapActionViewModel _navigateAction;

        #region Constructors
        public CadIncidentMapViewModel(ILogger<CadIncidentMapViewModel> logger, IUiContext uiContext,
            IMappingPermissions mappingPermissions, 
            ICadBookOnStateViewModel bookOnState) :
            base(logger, uiContext)
        {
            _mappingPermissions = mappingPermissions;
            // The units view model is created here but stays idle until Initialize supplies the
            // map context and the units to observe.
            _units = new AssignedUnitsViewModel(_uiContext, bookOnState);
        }

        #endregion

        #region Public Methods
        public void Initialize(IMapContext mapContext, ICadExpandedIncidentViewModel incident)
        {
            _mapContext = mapContext;
            _incident = incident;
            
            // Without routing permission, no action is added and neither event is subscribed, so
            // IsNavigating is still computed but directions cannot be requested.
            if (_mappingPermissions.IsMapRoutingAvailable())
            {
                _navigateAction = new MapActionViewModel(
                    Resources.Cad_GetDirections, 
                    "IconRoute",
                    CreateCommand(
                        UserAction.NavigateToRoute, 
                        NavigateIncident,
                        CanNavigate)
                        .WithAdditionalScopes(s => s.Incident(_incident?.Incident)));
                _mapContext.Controller.ActionController.Actions.Add(_navigateAction);
                // IncidentUpdated is used only to re-query CanNavigate, so the action's enabled
                // state follows the incident's current Location.
                _incident.IncidentUpdated += IncidentOnIncidentUpdated;
                _mapContext.Controller.RoutingController.StateChange += RoutingControllerOnStateChange;
            }
            _units.Initialize(mapContext, MapLayerName);
            // Observation uses the dispatch key of the incident as it is at this moment, or null
            // when the incident model is absent.
            _units.Observe(incident.AssignedUnits.ObservableItems, _incident.Incident?.IncidentDispatchKey);
            _units.Layer?.ConfigureHighPriorityUnitLayer();
            UpdateIsNavigating();
            // Centers on the device's last known position and on the incident location, using
            // whichever of them are available; with neither, an empty array is passed.
            _mapContext.Controller.ViewpointController.SetMapCenterAsync(
                100d,
                InitialMapLocations().ToArray());
        }

        #endregion

        #region Properties
        public IMapContext MapContext => _mapContext;
        public AssignedUnitsViewModel Units => _units;

        public bool IsNavigating
        {
            get => _isNavigating;
            set => SetProperty(ref _isNavigating, value);
        }

        public ICadExpandedIncidentViewModel Incident => _incident;
        #endregion

        #region Private Methods
        private void RoutingControllerOnStateChange(object sender, EventArgs e) => 
            UpdateIsNavigating();

        private void IncidentOnIncidentUpdated(object sender, EventArgs e) => 
            _navigateAction?.Command?.RaiseCanExecuteChanged();

        private void UpdateIsNavigating()
        {
            IMapRoutingViewModel currentRoute = _mapContext.Controller.RoutingController.CurrentRoute;
            // True only when a current route exists and its State is Navigating; a null route or any
            // other state gives false.
            IsNavigating = currentRoute is {State: RoutingState.Navigating};
        }

        private IEnumerable<GeoCoordinate> InitialMapLocations()
        {
            // Any link of this chain may be null, and the device position is then simply skipped.
            ILocation initialLocation = _mapContext?.Controller?.LocationDisplayController?.LocationService?.LastKnownLocation;
            if (initialLocation != null)
            {
                yield return initialLocation.GeoCoordinate;
            }

            if (_incident is { Location: not null })
            {
                yield return _incident.Location.Value; 
            }
        }

        /// <summary>
        /// Requires the incident to be an ICadIncidentViewModel with a Location; otherwise the
        /// directions command stays disabled.
        /// </summary>
        private bool CanNavigate() => _incident is ICadIncidentViewModel { Location: not null };

        /// <summary>
        /// Does nothing without a destination; otherwise it starts a route to the incident
        /// location, labelled with the incident's location summary.
        /// </summary>
        public void NavigateIncident()
        {
            GeoCoordinate? destination = _incident?.Location;
            if (destination is { } destinationLoc)
            {
                NavigationRequest request=
                    new(_incident.LocationSummary, destinationLoc);
                _mapContext.Controller.RoutingController.StartRoute(request);
            }
        }

        public void Destroy()
        {
            // Handlers are removed whether or not Initialize subscribed them.
            _mapContext.Controller.RoutingController.StateChange -= RoutingControllerOnStateChange;
            _units.StopObserving();
            _units.Destroy();
            if (_incident != null)    
                _incident.IncidentUpdated -= IncidentOnIncidentUpdated;
            _incident = null;

        }
        
        #endregion
    }
}
