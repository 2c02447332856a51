/*
 * Reports one person's location: ID, first and last name, the call sign of their unit, and
 * location info with its icon. Each person carries location info separate from any unit-level
 * location, so a person and their unit can appear at different points.
 */
namespace Pelravel.Responder.Cad.Services.UnitLocations;

public interface IUnitPersonLocation
{
    /// <summary>
    /// The id of the person reporting the location
    /// </summary>
    public string Id { get; }
    
    /// <summary>
    /// The first name of the person reporting the location
    /// </summary>
    public string FirstName { get; }
    
    /// <summary>
    /// The last name of the person reporting the location
    /// </summary>
    public string LastName { get; }

    /// <summary>
    /// The call sign of the unit that the person is a part of
    /// </summary>
    public string UnitCallSign { get; }

    /// <summary>
    /// Information about the location the person is at
    /// </summary>
    public ILocationInfo LocationInfo { get; }
}
