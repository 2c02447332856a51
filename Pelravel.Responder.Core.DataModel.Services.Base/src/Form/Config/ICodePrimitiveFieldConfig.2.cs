/*
 * Configuration for a primitive field whose value is a code. Over the generic primitive config it
 * adds an optional dynamic code binding typed by TCodeBinding and an optional CodeTable override.
 * All three type parameters are covariant, so a config with more specific types can stand where
 * broader ones are expected.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface ICodePrimitiveFieldConfig<out TFieldType, out TBinding, out TCodeBinding> : IPrimitiveFieldConfig<TFieldType, TBinding>, ICodePrimitiveFieldConfig
    where TFieldType : IFieldTypeSpec
    where TBinding : IBinding
    where TCodeBinding : ISharedCodeFieldTypeBinding
{
    IDynamicCodeBinding<TCodeBinding>? DynamicCodeBinding { get; }
    CodeTable? CodeTableOverride { get; }
}
