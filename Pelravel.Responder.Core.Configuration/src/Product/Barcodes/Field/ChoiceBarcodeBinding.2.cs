/*
 * Binding for a choice value in barcode JSON that pairs a property name with a code binding;
 * deserialization fails when either one is missing or null.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.ConfiguredValue;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field;


public class ChoiceBarcodeBinding
{
    [JsonProperty("property", Required = Required.Always)]
    public string Property { get; set; }

    [JsonProperty("codeBinding", Required = Required.Always)]
    public string CodeBinding { get; set; }
}
