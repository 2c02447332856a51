using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.UnitLocations;

namespace Pelravel.Responder.Cad.Services.Models.Unit;

/// <summary>
/// Contains data associated with Locations related to a particular unit
/// </summary>
public interface ICadUnitLocations
{
    /// <summary>
    /// The identifier of the unit reporting the location
    /// </summary>
    public string CallSign { get; }

    /// <summary>
    /// The unit's reported location
    /// </summary>
    public ILocationInfo LocationInfo { get; }

    /// <summary>
    /// The personnel or individuals associated with the device reporting the location
    /// </summary>
    public IReadOnlyCollection<IUnitPersonLocation> People { get; }
}
