/*
 * A barcode record for vehicle papers: the vehicle's plate, VIN, make, model, year, color, type,
 * issuer and registration expiry, on top of the owner's name and address from the base. Every
 * field except Is1D is written to JSON. Is1D decides whether the record shows itself or asks the
 * converter for the barcode to display.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

/// <summary>
/// The converter is passed straight to the base class, which holds it for the lookups and for
/// GetTypedDisplayBarcode.
/// </summary>
public class BarcodeVehicleDocument(IEntityBarcodeDataConverter entityDataConverter)
    : BaseBarcode(entityDataConverter), IBarcodeVehicleDocument
{
    #region Barcode Properties

    /// <summary>
    /// The License plate of the vehicle.
    /// </summary>
    [JsonProperty("licensePlate")]
    public string? LicensePlate { get; set; }

    /// <summary>
    /// The vehicle identification number (VIN) of the vehicle.
    /// </summary>
    [JsonProperty("vehicleIdentificationNumber")]
    public string? VehicleIdentificationNumber { get; set; }

    /// <summary>
    /// The make of the vehicle.
    /// </summary>
    [JsonProperty("make")]
    public string? Make { get; set; }

    /// <summary>
    /// The model of the vehicle.
    /// </summary>
    [JsonProperty("model")]
    public string? Model { get; set; }

    /// <summary>
    /// The model year of the vehicle.
    /// </summary>
    [JsonProperty("modelYear")]
    public string? ModelYear { get; set; }

    /// <summary>
    /// The color of the vehicle.
    /// </summary>
    [JsonProperty("color")]
    public string? Color { get; set; }

    /// <summary>
    /// The type of the vehicle.
    /// </summary>
    [JsonProperty("type")]
    public string? Type { get; set; }

    /// <summary>
    /// The issuing jurisdiction of the document
    /// </summary>
    [JsonProperty("iin")]
    public string? IssuingStateLookup { get; set; }

    /// <summary>
    /// Human-readable issuer text, written as "issuingState", while the coded issuer value above is
    /// written as "iin".
    /// </summary>
    [JsonProperty("issuingState")]
    public string? IssuingStateText { get; set; }

    /// <summary>
    /// The Registration Expiry of the barcode.
    /// </summary>
    [JsonProperty("registrationExpiry")]
    public DateOnly? RegistrationExpiry { get; set; }


    /// <summary>
    /// Whether this barcode was a 1D barcode. A 1D barcode is always displayed as itself.
    /// </summary>
    [JsonIgnore]
    public bool Is1D { get; set; }

    #endregion

    #region Overrides

    public override BarcodeType GetBarcodeType() => BarcodeType.VehicleDocument;

    /// <summary>
    /// Every vehicle document maps to the vehicle entity, whatever the source document
    /// was.
    /// </summary>
    public override MasterEntity? GetMasterEntity() => MasterEntity.Vehicle;

    /// <summary>
    /// A 1D barcode always returns itself. Otherwise the converter's typed display barcode is used,
    /// and the code falls back to this record when the converter is null or returns null.
    /// </summary>
    protected override IBaseBarcode GetTypedDisplayBarcode(IEntityBarcodeDataConverter? converter)
    {
        if (Is1D)
            return this;

        // Use the converter's display barcode, if available.
        return converter?.GetDisplayBarcode<BarcodeVehicleDocument>(this) ?? this;
    }

    #endregion
}
