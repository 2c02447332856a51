/*
 * Holds the location display's enabled flag and auto-pan mode as view-model properties and applies
 * them to the map view's location display once the view exists. Until then the values are only
 * stored; OnMapViewInitialised attaches the shared data source and copies them across. Mode
 * changes made by the map view itself come back through its auto-pan event, and each one is
 * republished as AutoPanModeChanged. Route tracking requests and last-known-location queries are
 * passed straight to the data source.
 */
using System;
using Esri.ArcGISRuntime.Location;
using Esri.ArcGISRuntime.UI;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.LocationDisplay;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.LocationDisplay
{
    public class MapLocationDisplayController : BaseChildController,
        IMapLocationDisplayControllerInternal
    {
        private bool _isEnabled;
        private LocationDisplayAutoPanMode _autoPanMode;
        private readonly MapLocationDataSource _locationDataSource;

        public MapLocationDisplayController(IMapLocationService mapLocationService, ILogger<MapLocationDisplayController> logger, IUiContext uiContext)
            : base(logger, uiContext)
        {
            LocationService = mapLocationService;
            _locationDataSource = new MapLocationDataSource(mapLocationService);
            // Enabled by default, so the location display is switched on as soon as the map view
            // is initialised.
            _isEnabled = true;
            _locationDataSource.StatusUpdated += LocationDataSourceOnStatusUpdated;
        }

        public IMapLocationService LocationService { get; }

        public bool IsAvailable => _locationDataSource.IsAvailable;

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (SetProperty(ref _isEnabled, value))
                    OnIsEnabledChanged();
            }
        }

        public LocationDisplayAutoPanMode AutoPanMode
        {
            get => _autoPanMode;
            set
            {
                // AutoPanModeChanged comes only from the view's event, so setting this before the
                // map view exists raises nothing.
                if (SetProperty(ref _autoPanMode, value))
                    OnAutoPanModeChanged();
            }
        }

        public event EventHandler StatusUpdated;
        public event EventHandler AutoPanModeChanged;

        protected override void OnMapViewInitialised()
        {
            base.OnMapViewInitialised();

            // Subscribed before the mode is assigned below, so an initial mode that changes the
            // view's mode is also reported.
            MapView.LocationDisplay.AutoPanModeChanged += LocationDisplayOnAutoPanModeChanged;
            MapView.LocationDisplay.DataSource = _locationDataSource;
            MapView.LocationDisplay.IsEnabled = IsEnabled;
            MapView.LocationDisplay.AutoPanMode = AutoPanMode;
        }

        public void StartTracking(IRouteTracker tracker)
        {
            _locationDataSource.StartTracking(tracker);
        }

        public void StopTracking()
        {
            _locationDataSource.StopTracking();
        }

        public Location GetLastKnownLocation()
        {
            return _locationDataSource.GetLastKnownLocation();
        }

        private void OnIsEnabledChanged()
        {
            if (MapView != null)
                MapView.LocationDisplay.IsEnabled = IsEnabled;
        }

        private void OnAutoPanModeChanged()
        {
            if (MapView != null)
                MapView.LocationDisplay.AutoPanMode = AutoPanMode;
        }

        private void LocationDisplayOnAutoPanModeChanged(object sender,
            LocationDisplayAutoPanMode locationDisplayAutoPanMode)
        {
            // Writes the field rather than the property, so the view's own value is not pushed
            // back to it; the event is raised even when the value was already equal, as happens
            // when this class's setter caused the change.
            SetProperty(ref _autoPanMode,
                MapView.LocationDisplay.AutoPanMode);
            AutoPanModeChanged?.Invoke(this, EventArgs.Empty);
        }

        private void LocationDataSourceOnStatusUpdated(object sender, EventArgs e)
        {
            StatusUpdated?.Invoke(this, e);
        }

        public override void Destroy()
        {
            // The view handler is removed only if a view was attached, since OnMapViewInitialised
            // is where it was added.
            base.Destroy();
            _locationDataSource.StatusUpdated -= LocationDataSourceOnStatusUpdated;
            _locationDataSource.Destroy();
            if (MapView != null)
                MapView.LocationDisplay.AutoPanModeChanged -= LocationDisplayOnAutoPanModeChanged;
        }
    }
}
