/*
 * Adds the required select setting to a per-locale binding override for suggesting text fields.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

using Newtonsoft.Json;

public class TranslatedSuggestTextFieldTypeCodeBinding : TranslatedSharedFieldTypeCodeBinding {
    [JsonProperty("select", Required = Required.Always)]
    public string Select { get; set; }
}
