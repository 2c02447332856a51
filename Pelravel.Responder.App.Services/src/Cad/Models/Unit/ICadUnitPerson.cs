/*
 * One person on a unit, with names and call sign added to the inherited entity and location
 * members.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Unit
{
    public interface ICadUnitPerson : ICadEntity, ICadLocationEntity
    {
        string Id { get; }
        string FirstName { get; }
        string LastName { get; }
        string UnitCallSign { get; }
    }
}
