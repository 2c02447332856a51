/*
 * Holds an immutable snapshot of a unit's location: its call sign, its location info, and a list
 * of per-person locations.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.UnitLocations;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

internal class CadUnitLocations : ICadUnitLocations
{
    public CadUnitLocations(string                        unitId,
                            IEnumerable<IUnitPersonLocation> people,
                            ILocationInfo                    locationInfo)
    {
        CallSign     = unitId;
        // Copies the incoming sequence into a new list, so later changes to the source do not show
        // up here. A null sequence throws from the List constructor.
        People       = new List<IUnitPersonLocation>(people);
        LocationInfo = locationInfo;
    }

    //------------------------------------------------------------
    #region Properties
    //------------------------------------------------------------

    public string CallSign { get; }

    public ILocationInfo LocationInfo { get; }

    public IReadOnlyCollection<IUnitPersonLocation> People { get; }

    #endregion
    //------------------------------------------------------------
    #region Methods
    //------------------------------------------------------------

    public static CadUnitLocations FromEventResponse(EventResponseUnitLocation location)
    {
        // Builds the location from the event's latitude and longitude.
        var locationCoords = new GeoCoordinate(location.Data.Latitude, location.Data.Longitude);

        // Uses the default icon when the event has no display icon.
        var icon = location.Data.DisplayIcon is not null ? IconDefinition.FromDisplayIcon(location.Data.DisplayIcon) : CadUnitExtensions.DefaultIcon;

        var info = new LocationInfo(locationCoords, icon);

        // Event responses carry no per-person data, so the snapshot is built with an empty people
        // list, keyed by the event's CallSignId.
        return new CadUnitLocations(location.Data.CallSignId, new List<IUnitPersonLocation>(), info);
    }

    #endregion
}
