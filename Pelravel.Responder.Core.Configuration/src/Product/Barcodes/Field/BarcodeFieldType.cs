/*
 * Barcode field kinds whose strings are the IBarcodeField discriminators, so the two lists change
 * together.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field;

public enum BarcodeFieldType {
    [EnumMember(Value = "text")]
    Text,
    [EnumMember(Value = "date")]
    Date,
    [EnumMember(Value = "choice")]
    Choice,
}
