/*
 * Configures a code-backed primitive field, adding a dynamic code binding and a code table
 * override to the primitive field config.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

/// <summary>
/// The type parameters are covariant, so a config with a derived field type, binding or code
/// binding can stand in where the base types are expected.
/// </summary>
public interface ICodePrimitiveFieldConfig<out TFieldType, out TBinding, out TCodeBinding>
    : IPrimitiveFieldConfig<TFieldType, TBinding>, ICodePrimitiveFieldConfig
    where TFieldType : IFieldTypeSpec
    where TBinding : IBinding
    where TCodeBinding : ISharedCodeFieldTypeBinding
{
    IDynamicCodeBinding<TCodeBinding> DynamicCodeBinding { get; }
    CodeTable CodeTableOverride { get; }
}

/// <summary>
/// The untyped view of a code-backed primitive field config.
/// </summary>
public interface ICodePrimitiveFieldConfig : IPrimitiveFieldConfig
{
}
