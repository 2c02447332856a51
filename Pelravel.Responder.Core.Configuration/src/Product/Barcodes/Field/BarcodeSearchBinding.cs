/*
 * Holds the search parameter name that a barcode field feeds. Reading fails if "parameter" is
 * missing or null.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field
{
    public class BarcodeSearchBinding
    {
        [NotNull]
        [JsonProperty("parameter", Required = Required.Always)]
        public string Parameter { get; set; }
    }
}
