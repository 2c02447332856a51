using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IBarcodeDriversLicense : IBaseBarcode
{
    /// <summary>
    ///     Gender of the license holder
    /// </summary>
    string? Gender { get; }

    /// <summary>
    ///     State that issued the license
    /// </summary>
    string? IssuingState { get; }

    /// <summary>
    ///     Date of birth of the license holder
    /// </summary>
    DateOnly? BirthDate { get; }

    /// <summary>
    ///     License number
    /// </summary>
    string? LicenseNumber { get; }

    /// <summary>
    ///     License Expiry Date
    /// </summary>
    DateOnly? ExpiryDate { get; }

    /// <summary>
    ///     Eye Color of the license holder
    /// </summary>
    string? EyeColor { get; }

    /// <summary>
    ///     Hair Color of the license holder
    /// </summary>
    string? HairColor { get; }

    /// <summary>
    ///     Weight of the license holder
    /// </summary>
    string? WeightInPounds { get; }

    /// <summary>
    ///     Height of the license holder
    /// </summary>
    string? HeightInInches { get; }
}
