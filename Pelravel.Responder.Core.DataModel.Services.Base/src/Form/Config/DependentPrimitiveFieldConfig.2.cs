/*
 * Extends the code-table field config with a filter, so dependent choice fields can narrow their
 * codes. A closed subclass fixes the types for dependent choice fields.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class DependentPrimitiveFieldConfig<TFieldType, TBinding, TCodeBinding> : 
        CodePrimitiveFieldConfig<TFieldType, TBinding, TCodeBinding>, IDependentPrimitiveFieldConfig<TFieldType, TBinding, TCodeBinding>
        where TFieldType : IFieldTypeSpec 
        where TBinding : IBinding
		where TCodeBinding : ISharedCodeFieldTypeBinding
	{
		/// <summary>
		/// Holds the dependent choice filter for this field config.
		/// </summary>
		public IDependentChoiceFilter DependentFilter { get; set; }
	}

    /// <summary>
    /// Uses the dependent choice spec together with the same binding and code binding types as a
    /// plain choice field.
    /// </summary>
    public class DependentChoiceFieldConfig : DependentPrimitiveFieldConfig<IDependentChoiceFieldTypeSpec, IChoicePrimitiveBinding, IChoiceFieldTypeCodeBinding>, IDependentChoiceFieldConfig
    {
    }
}
