/*
 * Contract for one field read from a barcode; the JSON "type" picks the concrete class.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field;

using JsonSubTypes;
using Newtonsoft.Json;
using static JsonSubTypes.JsonSubtypes;

/// <summary>
/// "text", "date" and "choice" map to TextBarcodeField, DateBarcodeField and ChoiceBarcodeField.
/// </summary>
[JsonConverter(typeof(JsonSubtypes), "type")]
[KnownSubType(typeof(TextBarcodeField), "text")]
[KnownSubType(typeof(DateBarcodeField), "date")]
[KnownSubType(typeof(ChoiceBarcodeField), "choice")]
public interface IBarcodeField
{
    string Name { get; }

    /// <summary>
    /// Mirrors the discriminator as a BarcodeFieldType.
    /// </summary>
    BarcodeFieldType Type { get; }
}
