/*
 * Passes the auto-pan mode, enabled flag, data source and auto-pan change event straight through
 * to the wrapped ArcGIS LocationDisplay, keeping no state of its own.
 */
using System;
using Esri.ArcGISRuntime.Location;
using Esri.ArcGISRuntime.UI;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Wrappers;

using LocationDisplay = Esri.ArcGISRuntime.UI.LocationDisplay;

public class MapLocationDisplayInternal : IMapLocationDisplayInternal
{
    private readonly LocationDisplay _locationDisplay;

    /// <summary>
    /// Handlers are attached directly to the underlying display, so they receive its sender, and
    /// they must be removed through this same event to detach.
    /// </summary>
    public event EventHandler<LocationDisplayAutoPanMode> AutoPanModeChanged
    {
        add => _locationDisplay.AutoPanModeChanged += value;
        remove => _locationDisplay.AutoPanModeChanged -= value;
    }

    public LocationDisplayAutoPanMode AutoPanMode
    {
        get => _locationDisplay.AutoPanMode;
        set => _locationDisplay.AutoPanMode = value;
    }

    public bool IsEnabled
    {
        get => _locationDisplay.IsEnabled;
        set => _locationDisplay.IsEnabled = value;
    }

    public LocationDataSource DataSource
    {
        get => _locationDisplay.DataSource;
        set => _locationDisplay.DataSource = value;
    }

    public MapLocationDisplayInternal(LocationDisplay locationDisplay)
    {
        _locationDisplay = locationDisplay;
    }
}
