/*
 * Turns parsed BarcodeParser documents into this program's barcode records: ID cards become
 * driver's licence records, and vehicle papers become vehicle document records. ToVehicleDocument
 * picks a private mapper by the document's runtime type. Each mapper copies the fields that
 * document kind has into a new record, then uses the shared name and address helpers. Weight and
 * height are converted from metric to whole pounds and inches before they are stored as
 * invariant-culture strings. Every record gets the converter it is given, so later lookups work
 * the same whatever the source document was.
 */
using System.Globalization;
using BarcodeParser.Documents.Base;
using BarcodeParser.Documents.Identification;
using BarcodeParser.Documents.OneDimensional;
using BarcodeParser.Documents.VehicleDocument;
using BarcodeParser.Models;
using BarcodeParser.Util;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public static class BarcodeExtensions
{
    /// <summary>
    /// Reaches the issuer through a cast to BasePDF417, so an ID card of any other runtime type
    /// throws InvalidCastException here instead of yielding a record.
    /// </summary>
    public static BarcodeDriversLicense ToDriversLicense(
        this IdentificationCardDocument idCard,
        IEntityBarcodeDataConverter? entityBarcodeDataConverter)
    {
        // Weight and height are called without ?. because their helpers are extension methods that
        // take a null value and return null, which then skips the ToString.
        var entity = new BarcodeDriversLicense(entityBarcodeDataConverter)
        {
            Gender = idCard.Sex.GetCodedValue(),
            BirthDate = idCard.DateOfBirth?.ToDateOnly(),
            LicenseNumber = idCard.IdNumber,
            IssueDate = idCard.IssueDate?.ToDateOnly(),
            ExpiryDate = idCard.ExpirationDate?.ToDateOnly(),
            EyeColor = idCard.EyeColor?.GetCodedValue(),
            HairColor = idCard.HairColor?.GetCodedValue(),
            WeightInPounds = idCard.Weight.ToWeightInPounds()?.ToString(CultureInfo.InvariantCulture),
            WeightRange = idCard.Weight?.WeightRange?.GetCodedValue(),
            HeightInInches = idCard.Height.ToHeightInInches()?.ToString(CultureInfo.InvariantCulture),
            Race = idCard.Ethnicity?.GetCodedValue(),
            DocumentDiscriminator = idCard.DocumentDiscriminator,
            IssuingState = idCard.Header.IssuerIdentification.GetCodedValue(),
        };

        // Handle the common properties
        entity.SetBarcodeName(idCard.Name);
        // Name and address are set after the initializer because the helpers are extension methods
        // that work on the finished object.
        entity.SetBarcodeAddress(idCard.Address);

        // Handle version-depended properties
        if (idCard is DriversLicenseDocument driversLicenseDocument)
        {
            // The jurisdiction-specific value is preferred, and the standard field is used only
            // when the jurisdiction value is null; the same rule holds for restrictions and
            // endorsements below.
            entity.Classification = driversLicenseDocument.Jurisdiction.VehicleClass ?? driversLicenseDocument.StandardVehicleClassification;
            entity.Restrictions = driversLicenseDocument.Jurisdiction.RestrictionCodes ?? driversLicenseDocument.StandardRestrictionCode;
            entity.Endorsements = driversLicenseDocument.Jurisdiction.EndorsementCodes ?? driversLicenseDocument.StandardEndorsementCode;
        }

        // For an ID card that is not a DriversLicenseDocument, classification, restrictions and
        // endorsements are left unset.
        return entity;
    }

    /// <summary>
    /// The switch arms are tried from top to bottom, so if one of these types derives from another
    /// listed later, the earlier arm wins. A null document also reaches the discard arm and throws
    /// NotSupportedException.
    /// </summary>
    public static BarcodeVehicleDocument ToVehicleDocument(
        this BaseDocument document,
        IEntityBarcodeDataConverter? entityBarcodeDataConverter) =>
        document switch
        {
            Document1D document1d => document1d.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            MotorCarrierDocument motorCarrierDocument => motorCarrierDocument.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            RegistrationDocument registrationDocument => registrationDocument.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            TitleDocument titleDocument => titleDocument.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            VehicleDocument vehicleDocument => vehicleDocument.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            VehicleOwnersDocument ownerDocument => ownerDocument.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            VehicleSafetyInspectionDocument inspectionDocument => inspectionDocument.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            HeaderlessVehicleDocument headerlessVehicleDocument => headerlessVehicleDocument.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            _ => throw new NotSupportedException("Parsed document is not the correct type")
        };

    /// <summary>
    /// A 1D barcode carries only a VIN and a plate, with no header, so no issuing state, name or
    /// address is set. Is1D makes the record display itself.
    /// </summary>
    private static BarcodeVehicleDocument ToVehicleDocumentInternal(
        this Document1D document,
        IEntityBarcodeDataConverter? entityBarcodeDataConverter)
    {
        var vehicle = new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            LicensePlate = document.LicensePlate,
            
            // Marks the document as coming from a 1D barcode.
            Is1D = true,
        };

        return vehicle;
    }

    /// <summary>
    /// The carrier record sets the registrant address but no name. IssuingStateLookup takes the
    /// coded issuer value, and IssuingStateText takes the issuer's ToString of the same header.
    /// </summary>
    private static BarcodeVehicleDocument ToVehicleDocumentInternal(
        this MotorCarrierDocument document,
        IEntityBarcodeDataConverter? entityBarcodeDataConverter)
    {
        var vehicle = new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            LicensePlate = document.RegistrationPlateNumber,
            Make = document.VehicleMake,
            ModelYear = document.ModelYear,
            Type = document.VehicleType,
            IssuingStateLookup = document.Header.IssuerIdentification.GetCodedValue(),
            IssuingStateText = document.Header.IssuerIdentification.ToString(),
            RegistrationExpiry = document.RegistrationExpirationDate?.ToDateOnly(),
        };

        // Handle address
        vehicle.SetBarcodeAddress(document.RegistrantAddress);

        return vehicle;
    }

    /// <summary>
    /// The registration mapper fills the widest set of fields: plate, model, color, expiry,
    /// registrant name and registrant address.
    /// </summary>
    private static BarcodeVehicleDocument ToVehicleDocumentInternal(
        this RegistrationDocument document,
        IEntityBarcodeDataConverter? entityBarcodeDataConverter)
    {
        var vehicle = new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            LicensePlate = document.RegistrationPlateNumber,
            Model = document.VehicleModel,
            Make = document.VehicleMake,
            ModelYear = document.VehicleModelYear,
            Color = document.VehicleColor,
            Type = document.VehicleBodyStyle,
            IssuingStateLookup = document.Header.IssuerIdentification.GetCodedValue(),
            IssuingStateText = document.Header.IssuerIdentification.ToString(),
            RegistrationExpiry = document.RegistrationExpirationDate?.ToDateOnly(),
        };

        // Handle name and address
        vehicle.SetBarcodeName(document.RegistrantName);
        vehicle.SetBarcodeAddress(document.RegistrantAddress);

        return vehicle;
    }

    /// <summary>
    /// A title record has no plate or registration expiry, so those stay null.
    /// </summary>
    private static BarcodeVehicleDocument ToVehicleDocumentInternal(
        this TitleDocument document,
        IEntityBarcodeDataConverter? entityBarcodeDataConverter)
    {
        var vehicle = new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            Model = document.VehicleModel,
            Make = document.VehicleMake,
            ModelYear = document.ModelYear,
            Color = document.VehicleColor,
            Type = document.VehicleBodyStyle,
            IssuingStateLookup = document.Header.IssuerIdentification.GetCodedValue(),
            IssuingStateText = document.Header.IssuerIdentification.ToString(),
        };

        // Handle name and address
        vehicle.SetBarcodeName(document.TitleName);
        vehicle.SetBarcodeAddress(document.TitleAddress);

        return vehicle;
    }

    /// <summary>
    /// No name or address is set, so FullName and FullAddress are built only from null parts.
    /// </summary>
    private static BarcodeVehicleDocument ToVehicleDocumentInternal(
        this VehicleDocument document,
        IEntityBarcodeDataConverter? entityBarcodeDataConverter)
    {
        var vehicle = new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            Model = document.VehicleModel,
            Make = document.VehicleMake,
            ModelYear = document.VehicleYear,
            Type = document.BodyStyle,
            IssuingStateLookup = document.Header.IssuerIdentification.GetCodedValue(),
            IssuingStateText = document.Header.IssuerIdentification.ToString(),
        };

        return vehicle;
    }

    /// <summary>
    /// Only the VIN and the issuer come from the vehicle fields. The person is taken from the first
    /// owner's name and the mailing address.
    /// </summary>
    private static BarcodeVehicleDocument ToVehicleDocumentInternal(
        this VehicleOwnersDocument document,
        IEntityBarcodeDataConverter? entityBarcodeDataConverter)
    {
        var vehicle = new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            IssuingStateLookup = document.Header.IssuerIdentification.GetCodedValue(),
            IssuingStateText = document.Header.IssuerIdentification.ToString(),
        };

        vehicle.SetBarcodeName(document.FirstOwnerName);
        vehicle.SetBarcodeAddress(document.MailingAddress);

        return vehicle;
    }

    /// <summary>
    /// An inspection record sets no plate, model year, expiry, name or address.
    /// </summary>
    private static BarcodeVehicleDocument ToVehicleDocumentInternal(
        this VehicleSafetyInspectionDocument document,
        IEntityBarcodeDataConverter? entityBarcodeDataConverter)
    {
        var vehicle = new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            Model = document.VehicleModel,
            Make = document.VehicleMake,
            Type = document.VehicleBodyStyle,
            IssuingStateLookup = document.Header.IssuerIdentification.GetCodedValue(),
            IssuingStateText = document.Header.IssuerIdentification.ToString(),
        };

        return vehicle;
    }

    private static BarcodeVehicleDocument ToVehicleDocumentInternal(
        this HeaderlessVehicleDocument document,
        IEntityBarcodeDataConverter? entityBarcodeDataConverter)
    {
        // Here the model year comes from RegisterYear and the registration expiry from the plate
        // expiry.
        var vehicle = new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            LicensePlate = document.LicensePlate,
            Model = document.VehicleModel,
            Make = document.VehicleMake,
            ModelYear = document.RegisterYear,
            Type = document.VehicleType,
            IssuingStateLookup = document.Header.IssuerIdentification.GetCodedValue(),
            IssuingStateText = document.Header.IssuerIdentification.ToString(),
            RegistrationExpiry = document.LicensePlateExpiry.ToDateOnly(),
        };

        // Handle name and address
        vehicle.SetBarcodeName(document.Name);
        vehicle.SetBarcodeAddress(document.Address);

        return vehicle;
    }

    /// <summary>
    /// Assigns all four fields every time, so a null address clears them rather than leaving old
    /// values. Only StreetLine1 is copied into the street.
    /// </summary>
    private static void SetBarcodeAddress(this BaseBarcode barcode, BaseAddress? address)
    {
        barcode.AddressStreet = address?.StreetLine1;
        barcode.AddressCity = address?.City;
        barcode.AddressState = address?.JurisdictionCode;
        barcode.AddressZip = address?.PostalCode;
    }

    /// <summary>
    /// As with the address, a null name sets all four name parts to null.
    /// </summary>
    private static void SetBarcodeName(this BaseBarcode barcode, BaseName? name)
    {
        barcode.FirstName = name?.First;
        barcode.MiddleName = name?.Middle;
        barcode.LastName = name?.Last;
        barcode.Suffix = name?.Suffix;
    }

    /// <summary>
    /// A missing weight or kilogram value gives null. For example, 80 kg × 2.20462262 = 176.37,
    /// which rounds to 176.
    /// </summary>
    private static int? ToWeightInPounds(this Weight? weight)
    {
        const double poundsPerKilogram = 2.20462262;

        if (weight?.Kilograms is null)
            return null;

        return (int)Math.Round(weight.Kilograms.Value * poundsPerKilogram);
    }

    /// <summary>
    /// For example, 180 cm / 2.54 = 70.87, which rounds to 71. Math.Round with no mode rounds exact
    /// halves to the even number.
    /// </summary>
    private static int? ToHeightInInches(this Height? height)
    {
        const double centimetersPerInch = 2.54;

        var centimeters = height?.Centimeters;
        if (centimeters is null)
            return null;

        // Note, this is kind of meh as you end up registering the height ±1 inch, but it's better to get something than nothing.
        return (int)Math.Round(centimeters.Value / centimetersPerInch);
    }
}
