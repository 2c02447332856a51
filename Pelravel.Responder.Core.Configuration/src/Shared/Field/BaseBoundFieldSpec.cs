/*
 * Field spec whose bindings are typed as an interface but read from JSON as the concrete
 * implementation. The entity binding is serialized through a private field of the implementation
 * type so that Newtonsoft can create it.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field;

public class BaseBoundFieldSpec<TBindingInterface, TBindingImplementation>
    : BaseFieldSpec,
        IDataAndEntityBoundItem<TBindingInterface>
    where TBindingInterface : IBinding
    where TBindingImplementation : TBindingInterface, new()
{
    [JsonProperty("entityBinding", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    private TBindingImplementation? _entityBinding;

    [JsonIgnore]
    public TBindingInterface? EntityBinding
    {
        get => _entityBinding;
        // A value not of the implementation type, including null, is stored as default, so it is
        // dropped without an error.
        set => _entityBinding = value is TBindingImplementation binding ? binding : default;
    }

    [JsonProperty("dataBinding", Required = Required.Always)]
    public TBindingInterface DataBinding { get; set; } = new TBindingImplementation();
}
