/*
 * Locations for a unit by call sign: an optional unit location and per-person locations.
 */
using Pelravel.Responder.App.Services.Cad.UnitLocations;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitLocations
{
    string CallSign { get; }

    ILocationInfo? LocationInfo { get; }

    IReadOnlyCollection<IUnitPersonLocation> People { get; }
}
