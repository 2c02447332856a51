/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the device position
 * shown on a map view. Enabling it starts its location data source and disabling it stops the
 * source; changing the auto-pan mode raises AutoPanModeChanged. Nothing is drawn.
 */
using Esri.ArcGISRuntime.Location;

namespace Esri.ArcGISRuntime.UI;

public class LocationDisplay
{
    private LocationDisplayAutoPanMode _autoPanMode;
    private bool _isEnabled;

    public event EventHandler<LocationDisplayAutoPanMode>? AutoPanModeChanged;

    public LocationDataSource? DataSource { get; set; }

    public LocationDisplayAutoPanMode AutoPanMode
    {
        get => _autoPanMode;
        set
        {
            if (_autoPanMode != value)
            {
                _autoPanMode = value;
                AutoPanModeChanged?.Invoke(this, value);
            }
        }
    }

    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            if (_isEnabled == value)
            {
                return;
            }

            _isEnabled = value;
            if (DataSource != null)
            {
                _ = value ? DataSource.StartAsync() : DataSource.StopAsync();
            }
        }
    }
}

public enum LocationDisplayAutoPanMode
{
    Off,
    Recenter,
    Navigation,
    CompassNavigation
}
