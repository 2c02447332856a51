/*
 * Values read from a driver's license barcode on top of the shared name and address fields. Every
 * value is nullable, dates are parsed to DateOnly, and weight, weight range and height stay as
 * text.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

using System;

public interface IBarcodeDriversLicense : IBaseBarcode
{
    string? Gender { get; }
    string? IssuingState { get; }
    DateOnly? BirthDate { get; }
    string? LicenseNumber { get; }
    DateOnly? IssueDate { get; }
    DateOnly? ExpiryDate { get; }
    string? Classification { get; }
    string? EyeColor { get; }
    string? HairColor { get; }
    string? WeightInPounds { get; }
    string? WeightRange { get; }
    string? HeightInInches { get; }
    string? Race { get; }
    string? DocumentDiscriminator { get; }
    string? Restrictions { get; }
    string? Endorsements { get; }
}
