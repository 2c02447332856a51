/*
 * Multiselect counterpart of the dependent choice spec, with the same required code table and code
 * binding. Defaults are a collection of codes, so several options can be preselected. Optional
 * members are skipped in the JSON when null.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public class DependentMultiselectChoiceFieldTypeSpec : IDependentMultiselectChoiceFieldTypeSpec
{
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.DependentMultiselectChoice;

    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty("copyable", Required = Required.Always)]
    public bool Copyable { get; set; }

    [JsonProperty("codeTable", Required = Required.Always)]
    public string CodeTable { get; set; }

    /// <summary>
    /// Starts as a concrete ChoiceFieldTypeCodeBinding, so the required binding exists before any
    /// JSON is read.
    /// </summary>
    [JsonProperty("codeBinding", Required = Required.Always)]
    public IChoiceFieldTypeCodeBinding CodeBinding { get; set; } = new ChoiceFieldTypeCodeBinding();

    [JsonProperty("restriction", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ChoiceRestriction Restriction { get; set; }

    /// <summary>
    /// Null means no defaults and is not written, while an empty collection is written as an empty
    /// array.
    /// </summary>
    [JsonProperty("defaults", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<string> Defaults { get; set; }
    
    [JsonProperty("codeBindingTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<TranslatedChoiceFieldTypeCodeBinding> CodeBindingTranslations { get; set; }
}
