/*
 * Extends the per-locale binding override with display text for choice options: a required primary
 * display and an optional secondary one.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

using Newtonsoft.Json;

public class TranslatedChoiceFieldTypeCodeBinding : TranslatedSharedFieldTypeCodeBinding {
    [JsonProperty("primaryDisplay", Required = Required.Always)]
    public string PrimaryDisplay { get; set; }

    [JsonProperty("secondaryDisplay", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string SecondaryDisplay { get; set; }
}
