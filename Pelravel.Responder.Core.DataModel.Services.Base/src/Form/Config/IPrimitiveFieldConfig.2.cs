/*
 * Defines two levels of primitive field configuration: the non-generic one carries a
 * WorkflowBinding, and the generic one adds a typed FieldType and binding, with covariant
 * parameters so that typed configs fit broader ones.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface IPrimitiveFieldConfig : IPrimitiveProducingFieldConfig
{
    WorkflowBinding WorkflowBinding { get; }
}

public interface IPrimitiveFieldConfig<out TFieldType, out TBinding> :
    IFieldConfig<TBinding>,
    IPrimitiveFieldConfig
    where TFieldType : IFieldTypeSpec
    where TBinding : IBinding
{
    TFieldType FieldType { get; }
}
