using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Product.Barcodes.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Barcodes;

/// <summary>
/// Defines an entity in the barcode JSON and the fields to include
/// </summary>
public class BarcodeEntity
{
    /// <summary>
    /// The MasterEntity the binding info corresponds to
    /// </summary>
    [JsonProperty("masterEntity", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public MasterEntity MasterEntity { get; set; }

    /// <summary>
    /// The IBarcodeFields represent values in the form that need to go into the Barcode JSON -
    /// some come from binding to the form and reading the value out, others come from search parameters
    /// </summary>
    [JsonProperty("fields", Required = Required.Always)]
    public ICollection<IBarcodeField> Fields { get; set; } = new Collection<IBarcodeField>();
}
