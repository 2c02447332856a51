/*
 * Names the property a date or text barcode field binds to. Reading fails if "property" is missing
 * or null.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field
{
    public class SimpleBarcodeBinding
    {
        [NotNull]
        [JsonProperty("property", Required = Required.Always)]
        public string Property { get; set; }        
    }
}
