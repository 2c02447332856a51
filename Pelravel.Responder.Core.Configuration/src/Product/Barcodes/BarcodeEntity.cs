/*
 * Ties one master entity, written as its enum name, to the barcode fields that fill it. Both keys
 * are required when the entity is read.
 */
using JetBrains.Annotations;
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes
{
    public class BarcodeEntity
    {
        [NotNull]
        [JsonProperty("masterEntity", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public MasterEntity MasterEntity { get; set; }
        
        /// <summary>
        /// Starts as an empty collection, but a null or missing "fields" key still makes reading
        /// fail, because the key is required.
        /// </summary>
        [NotNull]
        [JsonProperty("fields", Required = Required.Always)]
        public ICollection<IBarcodeField> Fields { get; set; } = new System.Collections.ObjectModel.Collection<IBarcodeField>();
    }
}
