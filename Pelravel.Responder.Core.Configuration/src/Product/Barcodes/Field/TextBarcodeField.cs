/*
 * Configures a text barcode field with the same members as the date field: a required type, name
 * and simple binding, and optional entity and search bindings.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field
{
    public class TextBarcodeField : IBarcodeField
    {
        /// <summary>
        /// Unlike the choice and date fields, Type has no default, so a field built in code starts
        /// with the enum's zero value.
        /// </summary>
        [NotNull]
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public BarcodeFieldType Type { get; set; }

        [NotNull]
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        [CanBeNull]
        [JsonProperty("entityBinding", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Shared.Binding.JsonBinding EntityBinding { get; set; }
        
        [CanBeNull]
        [JsonProperty("searchBinding", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public BarcodeSearchBinding SearchBinding { get; set; }

        /// <summary>
        /// Starts as an empty binding; the required "barcodeBinding" key still has to be present
        /// when read.
        /// </summary>
        [NotNull]
        [JsonProperty("barcodeBinding", Required = Required.Always)]
        public SimpleBarcodeBinding BarcodeBinding { get; set; } = new SimpleBarcodeBinding();
    }
}
