/*
 * Declares four concrete field configurations that add no members of their own. Each one only
 * picks the three type arguments for CodePrimitiveFieldConfig: a field type spec, a value binding
 * and a code binding.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public class ChoiceFieldConfig :
	CodePrimitiveFieldConfig<
		ISimpleChoiceFieldTypeSpec,
		IChoicePrimitiveBinding,
		IChoiceFieldTypeCodeBinding
	>,
	IChoiceFieldConfig;

/// <summary>
/// This uses the same two bindings as ChoiceFieldConfig, so the single and multiselect choice
/// configs differ only in their field type spec.
/// </summary>
public class MultiselectChoiceFieldConfig :
	CodePrimitiveFieldConfig<
		IMultiselectChoiceFieldTypeSpec,
		IChoicePrimitiveBinding,
		IChoiceFieldTypeCodeBinding
	>,
	IMultiselectChoiceFieldConfig;

public class SuggestingTextFieldConfig :
	CodePrimitiveFieldConfig<
		ISingleSuggestingTextFieldTypeSpec,
		ISimplePrimitiveBinding,
		ISuggestingTextCodeFieldTypeBinding
	>,
	ISuggestingTextFieldConfig;

public class MultiselectSuggestingTextFieldConfig :
	CodePrimitiveFieldConfig<
		IMultiselectSuggestingTextFieldTypeSpec,
		ISimplePrimitiveBinding,
		ISuggestingTextCodeFieldTypeBinding
	>,
	IMultiselectSuggestingTextFieldConfig;
