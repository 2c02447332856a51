namespace Pelravel.Responder.Cad.Services.Models.Unit
{
    public interface ICadUnitPerson : ICadEntity, ICadLocationEntity
    {
        string Id { get; }
        string FirstName { get; }
        string LastName { get; }
        string UnitCallSign { get; }
    }
}
