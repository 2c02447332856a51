/*
 * Extends the primitive form field base with two optional strings, dependsOn and filteredBy, which
 * are read from JSON when present and dropped from output when null. The dependent choice field
 * classes derive from it and pass their kind through its constructor.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive;

public class BaseDependentFormFieldSpec<TBindingInterface, TBindingImplementation> : BasePrimitiveFormFieldSpec<TBindingInterface, TBindingImplementation>, IDependentFieldSpec<TBindingInterface>
    where TBindingInterface : IBinding
    where TBindingImplementation : TBindingInterface, new()
{
    public BaseDependentFormFieldSpec(FormFieldKind kind) : base(kind)
    { }

    [JsonProperty("dependsOn", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? DependsOn { get; set; }
    
    [JsonProperty("filteredBy", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? FilteredBy { get; set; }
}
