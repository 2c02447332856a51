/*
 * Base for primitive result fields that adds a required JSON "type" string to the shared result
 * settings. It fixes the workflow binding and the calculated value to null, which satisfies the
 * primitive field interface.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field.Primitive;

public class
    BasePrimitiveResultFieldSpec<TBindingInterface, TBindingImplementation> : BaseResultFieldSpec<TBindingInterface,
        TBindingImplementation>, IPrimitiveFieldSpec<TBindingInterface>
    where TBindingInterface : IBinding
    where TBindingImplementation : TBindingInterface, new()
{
    public BasePrimitiveResultFieldSpec(ResultFieldKind kind) : base(kind)
    {
    }

    /// <summary>
    /// Required.Always makes deserialization fail when "type" is missing or null.
    /// </summary>
    [JsonProperty("type", Required = Required.Always)]
    public string? Type { get; set; }

    /// <summary>
    /// Returns null on every read and is excluded from JSON.
    /// </summary>
    [JsonIgnore] public WorkflowBinding? WorkflowBinding => null;

    [JsonIgnore] public ICalculatedValueSpec? CalculatedValue => null;
}
