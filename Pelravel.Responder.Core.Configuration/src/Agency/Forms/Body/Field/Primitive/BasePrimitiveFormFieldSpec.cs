/*
 * Adds the settings that primitive form fields share on top of the form field base: a required
 * type string, plus an optional workflow binding and calculated value that are skipped on output
 * when null. The constructor only forwards the kind, so each subclass chooses it.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive;

public class BasePrimitiveFormFieldSpec<TBindingInterface, TBindingImplementation> : BaseFormFieldSpec<TBindingInterface, TBindingImplementation>, IPrimitiveFieldSpec<TBindingInterface>
    where TBindingInterface : IBinding
    where TBindingImplementation : TBindingInterface, new()
{
    public BasePrimitiveFormFieldSpec(FormFieldKind kind) : base(kind)
    { }

    /// <summary>
    /// Deserialization throws if type is absent or null, despite the nullable property type.
    /// </summary>
    [JsonProperty("type", Required = Required.Always)]
    public string? Type { get; set; }

    [JsonProperty("workflowBinding", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public WorkflowBinding? WorkflowBinding { get; set; }

    [JsonProperty("calculatedValue", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICalculatedValueSpec? CalculatedValue { get; set; }
}
