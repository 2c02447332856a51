/*
 * Adds a required data binding and an optional entity binding to BaseFieldSpec. Both are exposed
 * through the binding interface, and each starts from a concrete TBindingImplementation so
 * Json.NET has a type it can create.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field;

/// <summary>
///     A base class for bound field specs.
/// </summary>
public class BaseBoundFieldSpec<TBindingInterface, TBindingImplementation> : BaseFieldSpec,
    IDataAndEntityBoundItem<TBindingInterface>
    where TBindingInterface : IBinding
    where TBindingImplementation : TBindingInterface, new()
{
    /// <summary>
    /// Json.NET reads "entityBinding" into this concrete-typed field and leaves it out of the
    /// output while it is null.
    /// </summary>
    [JsonProperty("entityBinding", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)] private TBindingImplementation _entityBinding;

    [JsonProperty("dataBinding", Required = Required.Always)]
    public TBindingInterface DataBinding { get; set; } = new TBindingImplementation();

    [JsonIgnore]
    public TBindingInterface EntityBinding
    {
        get => _entityBinding;
        // A value that is not a TBindingImplementation is replaced by default, so assigning
        // another IBinding implementation clears the entity binding instead of storing it.
        set => _entityBinding = value is TBindingImplementation implementation ? implementation : default;
    }
}
