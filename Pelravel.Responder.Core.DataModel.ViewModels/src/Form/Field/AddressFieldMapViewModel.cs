/*
 * Map tab. It keeps the map viewpoint and the shared address location in step in both directions.
 * When the value's location changes, the map is re-centred. When the user pans, the new map centre
 * becomes the address location. The _isSettingCenter flag marks viewpoint changes this class
 * caused itself, so they are not read back as user input. Centring happens only while the tab is
 * selected. A missing location falls back to the last known position, or to the initial map
 * location on first display, with selection disabled.
 */
using System;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class AddressFieldMapViewModel
    : AddressFieldInputViewModelBase
{
    /// <summary>
    /// Compared in degrees against both latitude and longitude. For example, a value at 47.00000000
    /// and a centre at 47.00000005 differ by 5e-8, which is below the tolerance, so no update is
    /// made.
    /// </summary>
    private const double LocationTolerance = 0.0000001;

    /// <summary>
    /// False while the map shows only a fallback position rather than an address location.
    /// </summary>
    private bool _isSelectionEnabled;
    private IMapContext _mapContext;
    private bool _isSettingCenter;

    public AddressFieldMapViewModel(IMapContext mapContext)
        : base(Resources.DataModel_Map, "IconAttachmentLocation", 2)
    {
        _mapContext = mapContext;

        // Detached in Destroy, which also destroys the map context.
        _mapContext.Controller.ViewpointController.ViewpointChanged += OnMapViewpointChanged;
        _mapContext.Controller.ViewpointController.HomeRequested += OnMapHomeRequested;
    }

    public IMapContext MapContext
    {
        get => _mapContext;
        private set => SetProperty(ref _mapContext, value);
    }

    public bool IsSelectionEnabled
    {
        get => _isSelectionEnabled;
        private set => SetProperty(ref _isSelectionEnabled, value);
    }

    public override void Initialize(AddressFieldValueViewModel value, AddressFieldDialogParameter parameter)
    {
        base.Initialize(value, parameter);

        if (Value != null)
        {
            Value.LocationChanged += ValueOnLocationChanged;
            // Runs only after the value is attached; selection changes centre the map again later.
            InitializeMapCenter();
        }
    }

    public override void ValueCleared()
    {
        base.ValueCleared();
        // Clearing leaves no location, so the map falls back to the last known position.
        UpdateMapLocationFromValue();
    }

    private void ValueOnLocationChanged(object sender, EventArgs e)
    {
        UpdateMapLocationFromValue();
    }

    protected override void OnIsSelectedChanged()
    {
        base.OnIsSelectedChanged();
        InitializeMapCenter();
    }

    public override void SettingCurrentLocation()
    {
        if (IsSelected)
        {
            // The dialog updates the value afterwards, so this tab only moves the map straight to
            // the device position.
            var mapLocation = _mapContext.Controller.LocationDisplayController.LocationService.LastKnownLocation?.GeoCoordinate;
            UpdateMapCenter(mapLocation);
        }
    }

    private void UpdateMapLocationFromValue()
    {
        if (IsSelected)
        {
            if (Value?.Location == null)
            {
                IsSelectionEnabled = false;
                var mapLocation = _mapContext.Controller.LocationDisplayController.LocationService.LastKnownLocation?.GeoCoordinate;
                UpdateMapCenter(mapLocation);
                return;
            }

            IsSelectionEnabled = true;
            var gisLocation = Value.Location;
            // Plain centring keeps the user's current zoom; only the initial centring also sets a
            // scale.
            UpdateMapCenter(gisLocation.Value);
        }
    }

    private void InitializeMapCenter()
    {
        if (IsSelected)
        {
            if (Value?.Location == null)
            {
                IsSelectionEnabled = false;
                var mapLocation = _mapContext.Controller.LocationDisplayController.LocationService.GetMapInitialLocation();
                UpdateMapCenterAndScale(mapLocation);
                return;
            }

            IsSelectionEnabled = true;
            UpdateMapCenterAndScale(Value.Location.Value);
        }
    }

    private void UpdateMapCenter(GeoCoordinate? location)
    {
        // Nothing moves when the map is already at the target, so no viewpoint change happens and
        // the flag stays unset.
        if (location.HasValue && !Equals(_mapContext.Controller.ViewpointController.CenterCoordinate, location))
        {
            // Raised just before moving, so the viewpoint change this causes is skipped by
            // OnMapViewpointChanged.
            _isSettingCenter = true;
            _mapContext.Controller.ViewpointController.SetMapCenter(location.Value);
        }
    }

    private void UpdateMapCenterAndScale(GeoCoordinate? location)
    {
        if (location.HasValue && !Equals(_mapContext.Controller.ViewpointController.CenterCoordinate, location))
        {
            _isSettingCenter = true;
            // Besides centring, this also applies a fixed scale of 8000.
            _mapContext.Controller.ViewpointController.SetMapCenterAndScale(location.Value, 8000);
        }
    }

    private void OnMapViewpointChanged(object sender, EventArgs e)
    {
        // Only changes the user made, on the selected tab, write back into the value.
        if (_isSettingCenter == false && IsSelected)
        {
            var coordinate = MapContext.Controller.ViewpointController.CenterCoordinate;
            // Tiny offsets are ignored, so rounding in the map centre does not start a value
            // update or the re-centring that follows it.
            if (Value != null && AreLocationsWithinTolerance(Value.Location, coordinate, LocationTolerance) == false)
            {
                Value.UpdateFromMapLocation(coordinate);
            }

            IsSelectionEnabled = true;
        }

        // Cleared on every viewpoint change, so only the one change right after a programmatic
        // move is skipped.
        _isSettingCenter = false;
    }

    private void OnMapHomeRequested(object sender, EventArgs e)
    {
        var mapLocation = _mapContext.Controller.LocationDisplayController.LocationService.LastKnownLocation?.GeoCoordinate;
        // With no known position the value is left as it is and selection is turned off.
        if (mapLocation != null)
        {
            Value?.UpdateFromMapLocation(mapLocation);
            IsSelectionEnabled = true;
        }
        else
        {
            IsSelectionEnabled = false;
        }
    }

    private static bool AreLocationsWithinTolerance(GeoCoordinate? location1, GeoCoordinate? location2, double tolerance)
    {
        // Two missing locations count as equal, and one missing location counts as different.
        if (location1 == null && location2 == null)
        {
            return true;
        }

        if (location1 == null || location2 == null)
        {
            return false;
        }

        return (Math.Abs(location1.Value.Latitude - location2.Value.Latitude) < tolerance &&
                Math.Abs(location1.Value.Longitude - location2.Value.Longitude) < tolerance);
    }

    public override void Destroy()
    {
        if (Value != null)
        {
            Value.LocationChanged -= ValueOnLocationChanged;
        }

        if (MapContext != null)
        {
            MapContext.Controller.ViewpointController.ViewpointChanged -= OnMapViewpointChanged;
            MapContext.Controller.ViewpointController.HomeRequested -= OnMapHomeRequested;

            // The map context is destroyed here and the property set to null, so a second Destroy
            // skips this block.
            MapContext.Destroy();
            MapContext = null;
        }

        base.Destroy();
    }
}
