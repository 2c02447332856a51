/*
 * Names the input forms for one kind of search: a manual form that must be present, and a barcode
 * form that may be absent or null.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Search
{
    public class Search
    {
        [JsonProperty("manualSearchInputForm", Required = Required.Always)]
        public string ManualSearchInputForm { get; set; }

        [JsonProperty("barcodeSearchInputForm", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string BarcodeSearchInputForm { get; set; }
    }
}
