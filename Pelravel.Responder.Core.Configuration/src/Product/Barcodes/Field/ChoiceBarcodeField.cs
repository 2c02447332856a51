/*
 * Configures a barcode field whose value is a code from a table. It has a required name, code
 * table and barcode binding, plus optional entity and search bindings. A missing required key
 * makes reading throw.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field
{

    public class ChoiceBarcodeField : IBarcodeField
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
        /// Names the code table; unlike the two bindings above, it must always be present.
        /// </summary>
        [NotNull]
        [JsonProperty("codeTable", Required = Required.Always)]
        public string CodeTable { get; set; }
        
        /// <summary>
        /// Defaults to Choice for objects built in code, but the JSON must still supply "type", and
        /// the value read replaces the default.
        /// </summary>
        [NotNull]
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public BarcodeFieldType Type { get; set; } = BarcodeFieldType.Choice;
        
        /// <summary>
        /// Starts as an empty binding whose property and code strings stay null until set.
        /// </summary>
        [NotNull]
        [JsonProperty("barcodeBinding", Required = Required.Always)]
        public ChoiceBarcodeBinding BarcodeBinding { get; set; } = new ChoiceBarcodeBinding();
    }
}
