/*
 * Configures a barcode field that holds a date. It has a required name, type and simple barcode
 * binding, and optional entity and search bindings that stay null when absent.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field
{
    public class DateBarcodeField : IBarcodeField
    {
        [NotNull]
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        [CanBeNull]
        [JsonProperty("entityBinding", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public JsonBinding EntityBinding { get; set; }
        
        [CanBeNull]
        [JsonProperty("searchBinding", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public BarcodeSearchBinding SearchBinding { get; set; }

        /// <summary>
        /// Defaults to Date in code, yet the "type" key is still required in JSON and overrides the
        /// default on read.
        /// </summary>
        [NotNull]
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public BarcodeFieldType Type { get; set; } = BarcodeFieldType.Date;
        
        /// <summary>
        /// New instances get an empty binding, so Property is null until it is set or read.
        /// </summary>
        [NotNull]
        [JsonProperty("barcodeBinding", Required = Required.Always)]
        public SimpleBarcodeBinding BarcodeBinding { get; set; } = new SimpleBarcodeBinding();
    }
}
