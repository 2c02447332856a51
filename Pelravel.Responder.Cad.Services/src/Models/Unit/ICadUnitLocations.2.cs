/*
 * Groups a unit's call sign and location info with a read-only collection of its people's
 * locations.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models.Unit
{
    public interface ICadUnitLocations
    {
        string CallSign { get; }
        UnitLocations.ILocationInfo LocationInfo { get; }
        IReadOnlyCollection<UnitLocations.IUnitPersonLocation> People { get; }
    }
}
