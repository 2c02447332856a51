/*
 * Base shape shared by field specs. Json.NET maps name, label, label translations and validation
 * rules, and none of them is required in the JSON. DynamicMode and DefaultMode are virtual
 * defaults that derived specs can override.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field;

/// <summary>
/// A base class for all field specs.
/// </summary>
public class BaseFieldSpec : IFieldSpec
{
    [JsonProperty("name", Required = Required.Default)]
    public string Name { get; set; }

    [JsonProperty("label", Required = Required.Default)]
    public string Label { get; set; }

    [JsonProperty("labelTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<Translation> LabelTranslations { get; set; }

    [JsonProperty("validation", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<ValidationRule> Validation { get; set; }

    /// <inheritdoc />
    public virtual ICollection<DynamicFormModeConditionSpec> DynamicMode => null;

    /// <inheritdoc />
    public virtual BlockingFormMode DefaultMode => new BlockingFormMode(FormMode.Optional);
}
