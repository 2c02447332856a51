/*
 * A person on a unit, with names, call sign and location info.
 */
namespace Pelravel.Responder.Cad.Services.UnitLocations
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
