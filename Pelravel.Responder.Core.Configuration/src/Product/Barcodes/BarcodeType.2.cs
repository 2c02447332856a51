/*
 * Barcode types with their camelCase wire names. DriverLicense is 0, so it is also
 * default(BarcodeType).
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;

using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Pools;
using System.Runtime.Serialization;

public enum BarcodeType
{
    [EnumMember(Value = "driverLicense")]
    DriverLicense,

    [EnumMember(Value = "vehicleDocument")]
    VehicleDocument
}
