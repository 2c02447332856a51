/*
 * Carries a navigation destination, its display name and an optional start point, and the shorter
 * constructors chain into the full one.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing;

public class NavigationRequest
{
    public NavigationRequest(GeoCoordinate destination)
        : this(null, destination)
    {
    }

    public NavigationRequest(string destinationName, GeoCoordinate destination)
        : this(null, destinationName, destination)
    {
    }

    public NavigationRequest(GeoCoordinate? origin, string destinationName, GeoCoordinate destination)
    {
        Origin = origin;
        // A null name becomes empty, so DestinationName is never null.
        DestinationName = destinationName ?? string.Empty;
        Destination = destination;
    }

    /// <summary>
    /// Settable after construction and null unless given.
    /// </summary>
    public GeoCoordinate? Origin { get; set; }

    public GeoCoordinate Destination { get; }
    public string DestinationName { get; }
}
