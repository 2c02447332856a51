/*
 * Turns documents produced by the BarcodeParser library into this layer's barcode entities. An
 * identification card becomes a BarcodeDriversLicense, and any of eight vehicle-related document
 * types becomes a BarcodeVehicleDocument. The public entry points check the runtime document type,
 * throw NotSupportedException on anything else, and dispatch to a mapper for that type. Each
 * mapper copies only the fields its document type carries and then fills the shared name and
 * address through SetBarcodeName and SetBarcodeAddress. Metric weight and height are converted to
 * rounded whole pounds and inches.
 */
using System;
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
    /// Precondition: the document must be an IdentificationCardDocument. The converter is only
    /// handed to the new entity for its later display conversion.
    /// </summary>
    public static BarcodeDriversLicense ToDriversLicense(this BaseDocument document,
        IEntityBarcodeDataConverter entityBarcodeDataConverter)
    {
        if (document is not IdentificationCardDocument doc)
        {
            throw new NotSupportedException("Parsed document is not the correct type");
        }

        // Optional values use null-conditional access, so a missing birth date, expiry, eye or
        // hair colour or weight range leaves that property null. Weight and height are safe to
        // pass when null, because ToWeightInPounds and ToHeightInInches check for null and return
        // null. Numbers are formatted with the invariant culture, so 176 pounds is "176" whatever
        // the current culture.
        var barcodeDriverLicense = new BarcodeDriversLicense(entityBarcodeDataConverter)
        {
            Gender = doc.Sex.GetCodedValue(),
            IssuingState = doc.Header.IssuerIdentification.GetCodedValue(),
            BirthDate = doc.DateOfBirth?.ToDateOnly(),
            LicenseNumber = doc.IdNumber,
            ExpiryDate = doc.ExpirationDate?.ToDateOnly(),
            EyeColor = doc.EyeColor?.GetCodedValue(),
            HairColor = doc.HairColor?.GetCodedValue(),
            WeightInPounds = doc.Weight.ToWeightInPounds()?.ToString(CultureInfo.InvariantCulture),
            WeightRange = doc.Weight?.WeightRange?.GetCodedValue(),
            HeightInInches = doc.Height.ToHeightInInches()?.ToString(CultureInfo.InvariantCulture)
        };
        
        // Name and address are set after the initializer through helpers on the base type that set
        // several properties at once. A null name or address leaves those properties null.
        barcodeDriverLicense.SetBarcodeName(doc.Name);
        barcodeDriverLicense.SetBarcodeAddress(doc.Address);

        return barcodeDriverLicense;
    }

    /// <summary>
    /// The converter is passed through to whichever mapper matches; only the eight listed parser
    /// types are accepted.
    /// </summary>
    public static BarcodeVehicleDocument ToVehicleDocument(this BaseDocument document, IEntityBarcodeDataConverter entityBarcodeDataConverter)
    {
        // Switch arms are tested top to bottom and the first matching type wins, so a document
        // matching two of these types would be mapped by the earlier arm.
        return document switch
        {
            Document1D doc => doc.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            MotorCarrierDocument doc => doc.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            RegistrationDocument doc => doc.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            TitleDocument doc => doc.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            VehicleDocument doc => doc.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            VehicleOwnersDocument doc => doc.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            VehicleSafetyInspectionDocument doc => doc.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            HeaderlessVehicleDocument doc => doc.ToVehicleDocumentInternal(entityBarcodeDataConverter),
            _ => throw new NotSupportedException("Parsed document is not the correct type")
        };
    }
    
    /// <summary>
    /// A one-dimensional barcode yields only the VIN and plate and is flagged Is1D. That flag makes
    /// GetTypedDisplayBarcode skip the converter and display the entity as is.
    /// </summary>
    static BarcodeVehicleDocument ToVehicleDocumentInternal(this Document1D document, IEntityBarcodeDataConverter entityBarcodeDataConverter)
    {
        return new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            LicensePlate = document.LicensePlate,
            Is1D = true
        };
    }
    
    /// <summary>
    /// IssuingStateLookup keeps the issuer's coded value and IssuingStateText its ToString() text;
    /// every vehicle mapper except the 1D one sets both this way. Motor carrier documents have no
    /// model or colour, and only the registrant address is copied.
    /// </summary>
    static BarcodeVehicleDocument ToVehicleDocumentInternal(this MotorCarrierDocument document, IEntityBarcodeDataConverter entityBarcodeDataConverter)
    {
        var barcodeVehicleDocument = new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            LicensePlate = document.RegistrationPlateNumber,
            Make = document.VehicleMake,
            ModelYear = document.ModelYear,
            Type = document.VehicleType,
            IssuingStateLookup = document.Header.IssuerIdentification.GetCodedValue(),
            IssuingStateText = document.Header.IssuerIdentification.ToString(),
            RegistrationExpiry = document.RegistrationExpirationDate?.ToDateOnly()
        };
        
        barcodeVehicleDocument.SetBarcodeAddress(document.RegistrantAddress);

        return barcodeVehicleDocument;
    }
    
    /// <summary>
    /// Registration documents fill the most vehicle fields of any mapper here, including colour and
    /// expiry, plus the registrant's name and address; body style is stored as Type.
    /// </summary>
    static BarcodeVehicleDocument ToVehicleDocumentInternal(this RegistrationDocument document, IEntityBarcodeDataConverter entityBarcodeDataConverter)
    {
        var barcodeVehicleDocument = new BarcodeVehicleDocument(entityBarcodeDataConverter)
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
            RegistrationExpiry = document.RegistrationExpirationDate?.ToDateOnly()
        };
        
        barcodeVehicleDocument.SetBarcodeName(document.RegistrantName);
        barcodeVehicleDocument.SetBarcodeAddress(document.RegistrantAddress);

        return barcodeVehicleDocument;
    }
    
    /// <summary>
    /// Title documents have no plate or registration expiry, so those stay null. Name and address
    /// come from the title fields.
    /// </summary>
    static BarcodeVehicleDocument ToVehicleDocumentInternal(this TitleDocument document, IEntityBarcodeDataConverter entityBarcodeDataConverter)
    {
        var barcodeVehicleDocument = new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            Model = document.VehicleModel,
            Make = document.VehicleMake,
            ModelYear = document.ModelYear,
            Color = document.VehicleColor,
            Type = document.VehicleBodyStyle,
            IssuingStateLookup = document.Header.IssuerIdentification.GetCodedValue(),
            IssuingStateText = document.Header.IssuerIdentification.ToString()
        };
        
        barcodeVehicleDocument.SetBarcodeName(document.TitleName);
        barcodeVehicleDocument.SetBarcodeAddress(document.TitleAddress);

        return barcodeVehicleDocument;
    }
    
    /// <summary>
    /// Only vehicle descriptors and the issuer are mapped; the name and address properties are not
    /// set here.
    /// </summary>
    static BarcodeVehicleDocument ToVehicleDocumentInternal(this VehicleDocument document, IEntityBarcodeDataConverter entityBarcodeDataConverter)
    {
        return new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            Model = document.VehicleModel,
            Make = document.VehicleMake,
            ModelYear = document.VehicleYear,
            Type = document.BodyStyle,
            IssuingStateLookup = document.Header.IssuerIdentification.GetCodedValue(),
            IssuingStateText = document.Header.IssuerIdentification.ToString()
        };
    }
    
    /// <summary>
    /// Only the VIN and issuer describe the vehicle; the person fields come from the first owner's
    /// name and the mailing address.
    /// </summary>
    static BarcodeVehicleDocument ToVehicleDocumentInternal(this VehicleOwnersDocument document, IEntityBarcodeDataConverter entityBarcodeDataConverter)
    {
        var barcodeVehicleDocument = new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            IssuingStateLookup = document.Header.IssuerIdentification.GetCodedValue(),
            IssuingStateText = document.Header.IssuerIdentification.ToString()
        };
        
        barcodeVehicleDocument.SetBarcodeName(document.FirstOwnerName);
        barcodeVehicleDocument.SetBarcodeAddress(document.MailingAddress);

        return barcodeVehicleDocument;
    }
    
    /// <summary>
    /// Inspection documents map descriptors and issuer only, with no year, plate, colour, name or
    /// address.
    /// </summary>
    static BarcodeVehicleDocument ToVehicleDocumentInternal(this VehicleSafetyInspectionDocument document, IEntityBarcodeDataConverter entityBarcodeDataConverter)
    {
        return new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            Model = document.VehicleModel,
            Make = document.VehicleMake,
            Type = document.VehicleBodyStyle,
            IssuingStateLookup = document.Header.IssuerIdentification.GetCodedValue(),
            IssuingStateText = document.Header.IssuerIdentification.ToString()
        };
    }
    
    /// <summary>
    /// RegisterYear is stored as ModelYear and LicensePlateExpiry as RegistrationExpiry, along with
    /// the name and address.
    /// </summary>
    static BarcodeVehicleDocument ToVehicleDocumentInternal(this HeaderlessVehicleDocument document, IEntityBarcodeDataConverter entityBarcodeDataConverter)
    {
        var barcodeVehicleDocument = new BarcodeVehicleDocument(entityBarcodeDataConverter)
        {
            VehicleIdentificationNumber = document.Vin,
            LicensePlate = document.LicensePlate,
            Model = document.VehicleModel,
            Make = document.VehicleMake,
            ModelYear = document.RegisterYear,
            Type = document.VehicleType,
            IssuingStateLookup = document.Header.IssuerIdentification.GetCodedValue(),
            IssuingStateText = document.Header.IssuerIdentification.ToString(),
            RegistrationExpiry = document.LicensePlateExpiry.ToDateOnly()
        };
        
        barcodeVehicleDocument.SetBarcodeName(document.Name);
        barcodeVehicleDocument.SetBarcodeAddress(document.Address);

        return barcodeVehicleDocument;
    }
    
    /// <summary>
    /// Null-conditional access means a document without an address sets all four fields to null.
    /// Only the first street line is kept, and the state comes from the jurisdiction code.
    /// </summary>
    static void SetBarcodeAddress(this BaseBarcode barcode, BaseAddress address)
    {
        barcode.AddressStreet = address?.StreetLine1;
        barcode.AddressCity = address?.City;
        barcode.AddressState = address?.JurisdictionCode;
        barcode.AddressZip = address?.PostalCode;
    }
    
    /// <summary>
    /// A null name sets first, middle, last and suffix all to null.
    /// </summary>
    static void SetBarcodeName(this BaseBarcode barcode, BaseName name)
    {
        barcode.FirstName = name?.First;
        barcode.MiddleName = name?.Middle;
        barcode.LastName = name?.Last;
        barcode.Suffix = name?.Suffix;
    }
    
    /// <summary>
    /// Returns null when the weight or its kilograms value is missing. Otherwise it multiplies
    /// kilograms by 2.20462262 and rounds to the nearest whole pound: 80 kg gives 176.37, so 176.
    /// Math.Round rounds half to even by default.
    /// </summary>
    static int? ToWeightInPounds(this Weight weight)
    {
        return weight?.Kilograms is not null
            ? (int)Math.Round(weight.Kilograms.Value * 2.20462262)
            : null;
    }

    /// <summary>
    /// Centimeters is read directly, so only a null height yields null. For example, 180 cm / 2.54
    /// = 70.87, rounded to 71 inches.
    /// </summary>
    static int? ToHeightInInches(this Height height)
    {
        return height is not null ? (int)Math.Round(height.Centimeters / 2.54) : null;
    }
}
