/*
 * Describes the JSON shape of a choice field type whose options come from a named code table, with
 * a required code binding, optional per-locale binding overrides, an optional restriction and an
 * optional default.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class SimpleChoiceFieldTypeSpec : ISimpleChoiceFieldTypeSpec
{
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty("copyable", Required = Required.Always)]
    public bool Copyable { get; set; }

    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.Choice;

    [JsonProperty("codeTable", Required = Required.Always)]
    public string CodeTable { get; set; }

    [JsonProperty("restriction", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public ChoiceRestriction Restriction { get; set; }

    /// <summary>
    /// Because the property is typed as an interface, the pre-created concrete instance gives
    /// Json.NET an object to fill under its default object-creation handling instead of having to
    /// construct the interface.
    /// </summary>
    [JsonProperty("codeBinding", Required = Required.Always)]
    public IChoiceFieldTypeCodeBinding CodeBinding { get; set; } = new ChoiceFieldTypeCodeBinding();

    /// <summary>
    /// Optional per-locale variants of the code binding; stays null when the key is absent, and is
    /// left out of the output when null.
    /// </summary>
    [JsonProperty("codeBindingTranslations", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public ICollection<TranslatedChoiceFieldTypeCodeBinding> CodeBindingTranslations { get; set; }

    [JsonProperty("default", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string Default { get; set; }
}
