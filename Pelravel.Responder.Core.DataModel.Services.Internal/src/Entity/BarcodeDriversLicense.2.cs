/*
 * A driver's license read from a barcode, stored as JSON-named properties on top of BaseBarcode.
 * It reports itself as a DriversLicense barcode whose master entity is Person, and it passes
 * display conversion to the injected converter.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public class BarcodeDriversLicense : BaseBarcode, IBarcodeDriversLicense
{
    public BarcodeDriversLicense(IEntityBarcodeDataConverter entityDataConverter) : base(entityDataConverter)
    {
    }

    #region Properties

    [JsonProperty("gender")]
    public string Gender { get; set; }
    
    /// <summary>
    /// Serialized under the "iin" key, the same key the vehicle document uses for its issuer code,
    /// not under a key matching the property name.
    /// </summary>
    [JsonProperty("iin")]
    public string IssuingState { get; set; } //Mapping from BarcodeParser.Models.Enums.IssuerIdentification
    
    [JsonProperty("birthDate")]
    public DateOnly? BirthDate { get; set; }
    
    [JsonProperty("licenseNumber")]
    public string LicenseNumber { get; set; }
    
    [JsonProperty("expiryDate")]
    public DateOnly? ExpiryDate { get; set; }
    
    [JsonProperty("eyeColor")]
    public string EyeColor { get; set; }
    
    [JsonProperty("hairColor")]
    public string HairColor { get; set; }
    
    [JsonProperty("weightInPounds")]
    public string WeightInPounds { get; set; }
    
    [JsonProperty("weightRange")]
    public string WeightRange { get; set; }
    
    /// <summary>
    /// The JSON key is "height". When ToDriversLicense fills it, the value is whole inches written
    /// as invariant-culture text, e.g. "71".
    /// </summary>
    [JsonProperty("height")]
    public string HeightInInches { get; set; }

    #endregion
    
    #region IEntitySource Implementation

    public override BarcodeType GetBarcodeType()
    {
        return BarcodeType.DriversLicense;
    }

    public override MasterEntity? GetMasterEntity()
    {
        return MasterEntity.Person;
    }
    
    protected override IBaseBarcode GetTypedDisplayBarcode(IEntityBarcodeDataConverter converter)
    {
        // If the converter is missing, or returns null, the method falls back to this instance, so
        // the result is never null.
        return converter?.GetDisplayBarcode<BarcodeDriversLicense>(this) ?? this;
    }

    #endregion
}
