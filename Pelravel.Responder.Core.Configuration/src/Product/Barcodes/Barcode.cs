/*
 * Describes one barcode kind: a required type, written as an enum name, and the optional list of
 * entities whose fields its scanned data fills.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes
{
    public class Barcode
    {
        [NotNull]
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public BarcodeType Type { get; set; }
        
        /// <summary>
        /// Null when "entities" is absent, so callers must check it before iterating.
        /// </summary>
        [CanBeNull]
        [JsonProperty("entities", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<BarcodeEntity> Entities { get; set; }
    }
}
