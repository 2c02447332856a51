using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;

/// <summary>
/// Defines the spec needed for the backend to generate the barcode JSON to send to RMS
/// </summary>
public class Barcode
{
    /// <summary>
    /// Optional array of MasterEntities with the binding information needed to generate the parameters to send
    /// to rms.
    /// </summary>
    [JsonProperty("entities", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<BarcodeEntity> Entities { get; set; }

    /// <summary>
    /// The kind of Barcode we're going to generate
    /// </summary>
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public BarcodeType Type { get; set; }
}
