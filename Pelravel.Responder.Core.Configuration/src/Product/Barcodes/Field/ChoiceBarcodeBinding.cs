/*
 * Names the entity property a choice field fills and the code binding for its value. Both keys are
 * required, so reading fails if either is missing or null.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field
{
    public class ChoiceBarcodeBinding
    {
        [NotNull]
        [JsonProperty("property", Required = Required.Always)]
        public string Property { get; set; }
        
        [NotNull]
        [JsonProperty("codeBinding", Required = Required.Always)]
        public string CodeBinding { get; set; }        
    }
}
