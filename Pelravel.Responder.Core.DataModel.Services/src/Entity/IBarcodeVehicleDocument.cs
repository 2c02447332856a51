/*
 * Vehicle document values read from a barcode: plate, VIN, make, model, color, type and
 * registration expiry, with the issuing state given both as a lookup value and as text, plus the
 * Is1D flag.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

using System;

public interface IBarcodeVehicleDocument : IBaseBarcode
{
    string? LicensePlate { get; }
    string? VehicleIdentificationNumber { get; }
    string? Make { get; }
    string? Model { get; }
    string? ModelYear { get; }
    string? Color { get; }
    string? Type { get; }
    string? IssuingStateLookup { get; }
    string? IssuingStateText { get; }
    DateOnly? RegistrationExpiry { get; }
    bool Is1D { get; }
}
