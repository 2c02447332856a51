/*
 * Holds a routing target with an optional name and an optional origin. The shorter constructors
 * chain to the full one, which turns a null name into an empty string. Origin stays settable after
 * construction and may be null.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using System;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing
{
    public class NavigationRequest
    {
        public NavigationRequest(GeoCoordinate destination) : this(null, destination)
        {
        }

        public NavigationRequest(string destinationName, GeoCoordinate destination) : this(null, destinationName, destination)
        {
        }

        public NavigationRequest(GeoCoordinate? origin, string destinationName, GeoCoordinate destination)
        {
            Origin = origin;
            DestinationName = destinationName ?? String.Empty;
            Destination = destination;
        }

        public GeoCoordinate? Origin { get; set; }
        public GeoCoordinate Destination { get; }
        public string DestinationName { get; }
    }
}
