using Pelravel.Responder.Core.Mapping.Services.Location;

namespace Pelravel.Responder.Core.Mapping.ViewModels.LocationDisplay;

/// <summary>
/// Controls the display of location, which reflects the phone's device location.
/// </summary>
public interface IMapLocationDisplayController
{
    /// <summary>
    /// Gets or sets a value indicating whether this location display is enabled.
    /// </summary>
    /// <remarks>Setting this property to <see langword="true"/> attempts to start receiving device locations from
    /// the platform.</remarks>
    bool IsEnabled { get; set; }

    /// <summary>
    /// Gets a service that provides access to the underlying device location services.
    /// </summary>
    IMapLocationService LocationService { get; }
}
