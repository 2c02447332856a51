/*
 * Base for field specs: an optional name, label, label translations and validation rules read from
 * JSON. Its mode defaults to Optional, and it has no dynamic mode conditions.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field;

public class BaseFieldSpec : IFieldSpec
{
    [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Name { get; set; }

    [JsonProperty("label", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Label { get; set; }

    [JsonProperty("labelTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<Translation>? LabelTranslations { get; set; }

    [JsonProperty("validation", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<ValidationRule>? Validation { get; set; }

    /// <summary>
    /// Subclasses override DynamicMode and DefaultMode to change this. Both are computed rather
    /// than serialized, and DefaultMode returns a new BlockingFormMode on every read.
    /// </summary>
    [JsonIgnore]
    public virtual ICollection<DynamicFormModeConditionSpec>? DynamicMode => null;

    [JsonIgnore] public virtual BlockingFormMode DefaultMode => new(FormMode.Optional);
}
