/*
 * A vehicle document read from a barcode, exposing vehicle descriptors, issuer and registration
 * expiry as JSON properties on BaseBarcode. Every kind of vehicle document reports the
 * VehicleRegistration barcode type and the Vehicle master entity.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public class BarcodeVehicleDocument : BaseBarcode, IBarcodeVehicleDocument
{
    public BarcodeVehicleDocument(IEntityBarcodeDataConverter entityDataConverter) : base(entityDataConverter)
    {
    }

    #region Properties
    
    [JsonProperty("licensePlate")]
    public string LicensePlate { get; set; }
    
    [JsonProperty("vehicleIdentificationNumber")]
    public string VehicleIdentificationNumber { get; set; }
    
    [JsonProperty("make")]
    public string Make { get; set; }
    
    [JsonProperty("model")]
    public string Model { get; set; }
    
    [JsonProperty("modelYear")]
    public string ModelYear { get; set; }
    
    [JsonProperty("color")]
    public string Color { get; set; }
    
    [JsonProperty("type")]
    public string Type { get; set; }
    
    /// <summary>
    /// Shares the "iin" JSON key with the driver's license entity and holds the issuer's coded
    /// value.
    /// </summary>
    [JsonProperty("iin")]
    public string IssuingStateLookup { get; set; } //Mapping from BarcodeParser.Models.Enums.IssuerIdentification
    
    /// <summary>
    /// Holds the issuer's ToString() text under the "issuingState" key, next to the coded value
    /// above.
    /// </summary>
    [JsonProperty("issuingState")]
    public string IssuingStateText { get; set; }
    
    [JsonProperty("registrationExpiry")]
    public DateOnly? RegistrationExpiry { get; set; }
    
    /// <summary>
    /// Excluded from JSON, so the flag is neither written nor read and exists only on the in-memory
    /// object.
    /// </summary>
    [JsonIgnore]
    public bool Is1D { get; set; }
    
    #endregion
    
    #region IEntitySource Implementation

    public override BarcodeType GetBarcodeType()
    {
        return BarcodeType.VehicleRegistration;
    }

    public override MasterEntity? GetMasterEntity()
    {
        return MasterEntity.Vehicle;
    }
    
    protected override IBaseBarcode GetTypedDisplayBarcode(IEntityBarcodeDataConverter converter)
    {
        // One-dimensional documents bypass the converter entirely. Others use the converter's
        // result, falling back to this instance when the converter or its result is null.
        return Is1D ? this : 
            converter?.GetDisplayBarcode<BarcodeVehicleDocument>(this) ?? this;
    }
    #endregion
}
