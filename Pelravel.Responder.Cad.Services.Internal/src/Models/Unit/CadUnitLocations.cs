/*
 * Holds one unit's map position: its call sign, its location info with an icon, and the positions
 * of its people. These are either passed in directly or built from a streamed location event.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.UnitLocations;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

/// <summary>
/// A unit's locations.
/// </summary>
internal class CadUnitLocations : ICadUnitLocations
{
    public CadUnitLocations(string unitId, IEnumerable<IUnitPersonLocation> people, ILocationInfo locationInfo)
    {
        CallSign = unitId;
        // The people are copied into a new list, so later changes to the sequence that was passed
        // in don't reach this object.
        People = new List<IUnitPersonLocation>(people);
        LocationInfo = locationInfo;
    }

    /// <inheritdoc />
    public string CallSign { get; }

    /// <inheritdoc />
    public ILocationInfo LocationInfo { get; }

    /// <inheritdoc />
    public IReadOnlyCollection<IUnitPersonLocation> People { get; }

    public static CadUnitLocations FromEventResponse(EventResponseUnitLocation location)
    {
        var geoCoordinate = new GeoCoordinate(location.Data.Latitude, location.Data.Longitude);
        // The event's own display icon is used when present; otherwise the shared default icon is
        // used.
        var icon = location.Data.DisplayIcon != null ? IconDefinition.FromDisplayIcon(location.Data.DisplayIcon) : CadUnitExtensions.DefaultIcon;
        var locationInfo = new LocationInfo(geoCoordinate, icon);

        // Locations built from an event never carry people, because the list is always empty.
        return new CadUnitLocations(location.Data.CallSignId, new List<IUnitPersonLocation>(), locationInfo);
    }
}
