/*
 * Holds the JSON-mapped settings every form field shares: its kind, a required default mode and an
 * optional list of conditional modes. Both modes reach the bound-field base through the read-only
 * overrides below.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;

public class BaseFormFieldSpec<TBindingInterface, TBindingImplementation> : BaseBoundFieldSpec<TBindingInterface, TBindingImplementation>, IFormFieldSpec
    where TBindingInterface : IBinding
    where TBindingImplementation : TBindingInterface, new()
{
    /// <summary>
    /// Read-only views of the JSON-backed properties below; JsonIgnore stops the same value from
    /// being written a second time under the base member's name.
    /// </summary>
    [JsonIgnore]
    public override ICollection<DynamicFormModeConditionSpec>? DynamicMode { get => DynamicFormMode; }

    [JsonIgnore]
    public override BlockingFormMode? DefaultMode { get => DefaultFormMode; }

    public BaseFormFieldSpec(FormFieldKind kind)
    {
        Kind = kind;
    }

    [JsonProperty("kind", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FormFieldKind Kind { get; set; }

    /// <summary>
    /// Required.Always makes Newtonsoft reject input where defaultMode is absent or null, even
    /// though the property type allows null.
    /// </summary>
    [JsonProperty("defaultMode", Required = Required.Always)]
    public BlockingFormMode? DefaultFormMode { get; set; }

    /// <summary>
    /// Stays null when dynamicMode is absent, and is left out of output when null.
    /// </summary>
    [JsonProperty("dynamicMode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<DynamicFormModeConditionSpec>? DynamicFormMode { get; set; }
}
