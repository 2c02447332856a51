/*
 * Describes a unit person for location display: id, name, the unit's call sign, and location with
 * icon.
 */
namespace Pelravel.Responder.App.Services.Cad.UnitLocations
{
    public interface IUnitPersonLocation
    {
        string Id { get; }
        string FirstName { get; }
        string LastName { get; }
        string UnitCallSign { get; }
        ILocationInfo LocationInfo { get; }
    }
}
