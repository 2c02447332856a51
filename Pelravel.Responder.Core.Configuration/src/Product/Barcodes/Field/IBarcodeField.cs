/*
 * Barcode fields are built from JSON by their "type" property (text, date or choice), each
 * matching BarcodeFieldType. Every field has a Name and its Type.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field;

[JsonConverter(typeof(JsonSubtypes), "type")]
[JsonSubtypes.KnownSubType(typeof(TextBarcodeField), "text")]
[JsonSubtypes.KnownSubType(typeof(DateBarcodeField), "date")]
[JsonSubtypes.KnownSubType(typeof(ChoiceBarcodeField), "choice")]
public interface IBarcodeField {
    string Name { get; }
    BarcodeFieldType Type { get; }
}
