using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Location
{
    public interface IMapLocationService : IMapLocationServiceCore
    {
        /// <summary>
        /// Provides the initial map location in case no locations are available at the time of call.
        /// </summary>
        GeoCoordinate? GetMapInitialLocation();
    }
}
