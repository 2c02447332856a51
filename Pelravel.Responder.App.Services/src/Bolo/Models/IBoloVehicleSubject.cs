/*
 * A vehicle described by an alert: role, plate and issuing state, year, make, model, up to three
 * colours, Vin, style, extra details and a last known location. Only the year is numeric.
 */
namespace Pelravel.Responder.App.Services.Bolo.Models
{
    /// <remarks>
    /// One per BOL.
    /// </remarks>
    public interface IBoloVehicleSubject : IBoloSubject
    {
        string? Role { get; }
        string? LicensePlate { get; }
        string? LicenseState { get; }
        int? Year { get; }
        string? Make { get; }
        string? Model { get; }
        string? PrimaryColor { get; }
        string? SecondaryColor { get; }
        string? TertiaryColor { get; }
        string? Vin { get; }
        string? Style { get; }
        string? AdditionalDetails { get; }
        string? LastKnownLocation { get; }
    }
}
