/*
 * Adds an optional dependent filter to the code-primitive field configuration. It keeps the same
 * three type parameters and constraints, so dependent configs carry everything the plain ones do
 * plus the filter.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public class DependentPrimitiveFieldConfig<TFieldType, TBinding, TCodeBinding> :
	CodePrimitiveFieldConfig<TFieldType, TBinding, TCodeBinding>,
	IDependentPrimitiveFieldConfig<TFieldType, TBinding, TCodeBinding>
	where TFieldType : IFieldTypeSpec
	where TBinding : IBinding
	where TCodeBinding : ISharedCodeFieldTypeBinding
{
	public IDependentChoiceFilter? DependentFilter { get; set; }
}
