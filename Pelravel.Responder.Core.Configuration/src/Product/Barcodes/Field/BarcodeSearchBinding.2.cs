using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field;

/// <summary>
/// Holds binding information for a search parameter
/// </summary>
public class BarcodeSearchBinding
{
    /// <summary>
    /// Defines how to bind to the parameter.  It's a relative path in the context of the current MasterEntity.
    /// </summary>
    [JsonProperty("parameter", Required = Required.Always)]
    public string Parameter { get; set; }
}
