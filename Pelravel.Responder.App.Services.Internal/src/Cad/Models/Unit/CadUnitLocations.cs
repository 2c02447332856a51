/*
 * Holds one unit's call sign, its current location with a map icon, and the people located with
 * it.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.UnitLocations;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

internal class CadUnitLocations : ICadUnitLocations
{
    public CadUnitLocations(string unitId, IEnumerable<IUnitPersonLocation> people, ILocationInfo locationInfo)
    {
        CallSign = unitId;
        // Copies the people into a new list, so later changes to the caller's sequence do not show
        // here.
        People = new List<IUnitPersonLocation>(people);
        LocationInfo = locationInfo;
    }

    public string CallSign { get; }
    public ILocationInfo LocationInfo { get; }
    public IReadOnlyCollection<IUnitPersonLocation> People { get; }

    public static CadUnitLocations FromEventResponse(EventResponseUnitLocation location)
    {
        GeoCoordinate coordinates = new GeoCoordinate(location.Data.Latitude, location.Data.Longitude);
        // When the event has no display icon, the shared default unit icon is used.
        IIconDefinition displayIcon = location.Data.DisplayIcon is not null ? 
            IconDefinition.FromDisplayIcon(location.Data.DisplayIcon) : CadUnitExtensions.DefaultIcon;
        LocationInfo locationInfo = new LocationInfo(coordinates, displayIcon);
        // A model built from an event always starts with an empty people list.
        return new CadUnitLocations(location.Data.CallSignId, new List<IUnitPersonLocation>(), locationInfo);
    }
}
