/*
 * Generic base for form fields that hold other form fields. The concrete binding type must have a
 * parameterless constructor. Child specs come from the required "fields" JSON array, and
 * subclasses fix the field kind by passing it to the base constructor.
 */
using Pelravel.Responder.Core.Configuration.Json.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;

public class BaseCompositeFormFieldSpec<TBindingInterface, TBindingImplementation>
    : BaseFormFieldSpec<TBindingInterface, TBindingImplementation>, ICompositeFieldSpec
    where TBindingInterface : IBinding
    where TBindingImplementation : TBindingInterface, new()
{
    [JsonProperty("fields", Required = Required.Always)]
    public List<IFormFieldSpec> FormFields { get; set; } = [];

    public BaseCompositeFormFieldSpec(FormFieldKind kind) : base(kind)
    {
    }

    /// <summary>
    /// Optional: left out of output when null, but an explicit JSON null is rejected on input.
    /// </summary>
    [JsonProperty("masterEntity", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public MasterEntity? MasterEntity { get; set; }

    /// <summary>
    /// Returns the FormFields list itself, so changes to it show here, and JSON skips it.
    /// </summary>
    [JsonIgnore]
    public IReadOnlyCollection<IFieldSpec> Fields => FormFields;
}
