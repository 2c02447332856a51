/*
 * Configures a code primitive field that carries an IDependentChoiceFilter alongside its code
 * configuration.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

/// <summary>
/// Adds the dependent filter to a code primitive config, and the generic form below joins this with
/// the typed code config.
/// </summary>
public interface IDependentPrimitiveFieldConfig : ICodePrimitiveFieldConfig
{
    IDependentChoiceFilter DependentFilter { get; }
}

/// <summary>
/// All three type parameters are out, so a config with a narrower field type, binding or code
/// binding converts to one typed with broader ones.
/// </summary>
public interface IDependentPrimitiveFieldConfig<out TFieldType, out TBinding, out TCodeBinding>
    : ICodePrimitiveFieldConfig<TFieldType, TBinding, TCodeBinding>, IDependentPrimitiveFieldConfig
    where TFieldType : IFieldTypeSpec
    where TBinding : IBinding
    where TCodeBinding : ISharedCodeFieldTypeBinding
{
}
