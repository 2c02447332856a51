/*
 * Barcode sources, with JSON strings driverLicense and vehicleDocument; DriverLicense is the
 * default.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;

public enum BarcodeType {
    [EnumMember(Value = "driverLicense")]
    DriverLicense,
    [EnumMember(Value = "vehicleDocument")]
    VehicleDocument,
}
