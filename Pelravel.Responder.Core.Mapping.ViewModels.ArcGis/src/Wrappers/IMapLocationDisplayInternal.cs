using System;
using Esri.ArcGISRuntime.Location;
using Esri.ArcGISRuntime.UI;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Wrappers
{
    /// <summary>
    /// Wraps the Esri LocationDisplay.
    /// This interface is specific to the DataModel, and is here to minimize impact on the rest of
    /// the DataModel if the API changes.
    /// </summary>
    public interface IMapLocationDisplayInternal
    {
        /// <summary>
        /// Raised when the auto pan mode changes.
        /// </summary>
        event EventHandler<LocationDisplayAutoPanMode> AutoPanModeChanged;

        /// <summary>
        /// Gets or sets the mode that controls how the map view responds to location changes.
        /// </summary>
        LocationDisplayAutoPanMode AutoPanMode { get; set; }

        /// <summary>
        /// Gets or sets whether to try to display the current device location.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the source to get location updates from. May be null, in which case
        /// the map will try to use the device GPS. This is preferred.
        /// </summary>
        LocationDataSource DataSource { get; set; }
    }
}
