using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IBarcodeVehicleDocument : IBaseBarcode, IEntitySource
{
    /// <summary>
    /// License Plate
    /// </summary>
    string? LicensePlate { get; }

    /// <summary>
    /// Vehicle Identification Number
    /// </summary>
    string? VehicleIdentificationNumber { get; }

    /// <summary>
    /// Vehicle Make
    /// </summary>
    string? Make { get; }

    /// <summary>
    /// Vehicle Model
    /// </summary>
    string? Model { get; }

    /// <summary>
    /// Vehicle Year
    /// </summary>
    string? ModelYear { get; }

    /// <summary>
    /// Vehicle Color
    /// </summary>
    string? Color { get; }

    /// <summary>
    /// Vehicle Type
    /// </summary>
    string? Type { get; }

    string? IssuingStateLookup { get; }
    string? IssuingStateText { get; }

    /// <summary>
    /// Registration Expiry
    /// </summary>
    DateOnly? RegistrationExpiry { get; }

    /// <summary>
    /// Flag denoting if the barcode is a 1D barcode
    /// </summary>
    bool Is1D { get; }
}
