/*
 * Kinds of barcode field; the strings match IBarcodeField's subtype keys.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field;

using System.Runtime.Serialization;

public enum BarcodeFieldType
{
    [EnumMember(Value = "text")]
    Text,

    [EnumMember(Value = "date")]
    Date,

    [EnumMember(Value = "choice")]
    Choice
}
