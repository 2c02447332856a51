/*
 * Pairs the on-screen location toggle with the location service that the controller exposes.
 */
using Pelravel.Responder.Core.Mapping.Services.Location;

namespace Pelravel.Responder.Core.Mapping.ViewModels.LocationDisplay;

public interface IMapLocationDisplayController
{
    /// <summary>
    ///     Gets or sets whether the location indicator is enabled or not.
    /// </summary>
    bool IsEnabled { get; set; }

    IMapLocationService LocationService { get; }
}
