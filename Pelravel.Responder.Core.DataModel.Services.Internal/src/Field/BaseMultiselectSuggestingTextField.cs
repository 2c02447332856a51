/*
 * Models a multiselect field whose value is a plain collection of strings, with a code binding
 * that can supply default values. Select is read once from the code binding at construction and
 * names the code property used to turn default codes into strings. Values are loaded and saved as
 * string lists at the binding's field path. The display form is the strings joined by commas.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
	public abstract class BaseMultiselectSuggestingTextField<TTypeFieldSpec> : 
		BaseCodeField<ICollection<string>, TTypeFieldSpec, 
			ISuggestingTextCodeFieldTypeBinding, ISimplePrimitiveBinding>
		where TTypeFieldSpec : IMultiselectSuggestingTextFieldTypeSpec
	{
		protected BaseMultiselectSuggestingTextField(ILogger<BaseMultiselectSuggestingTextField<TTypeFieldSpec>> logger, IFieldContext context, ICodePrimitiveFieldConfig<TTypeFieldSpec, ISimplePrimitiveBinding, ISuggestingTextCodeFieldTypeBinding> fieldConfig) : base(logger, context, fieldConfig, DataType.StringCollection)
		{
			// Captured here so that every later call to GetDefaultValue uses the same property
			// name.
			Select = CodeBinding.Select;
		}

		public string Select { get; }

		public TextFieldTypeCase TextFieldTypeCase => FieldTypeSpec.Case;

		protected override ICollection<string> GetDefaultValue()
		{
			// A null Defaults gives no default at all, even when a code binding default is
			// configured.
			if (FieldTypeSpec.Defaults == null)
			{
				return null;
			}
			
			// When the binding has a Default setting, each default string is mapped through the
			// code table and replaced by the code property named by Select. Strings that do not
			// resolve are dropped.
			if (!string.IsNullOrEmpty(CodeBinding.Default))
			{
				// Example: defaults ["x", "missing"] where only "x" resolves give a list holding
				// one value of the selected property.
				return FieldTypeSpec.Defaults.Select(val => CodeTable.GetCodeWithCaseInsensitiveFallback(CodeBinding.Default, val))
                    .Where(code => code != null).Select(code => code.GetCodeProperty(Select)).ToList();
			}

			// Without a binding default, the spec's own collection instance is returned unchanged.
			return FieldTypeSpec.Defaults;
		}

		protected override bool CalculateIsPopulated()
		{
			// Null and empty collections both count as unpopulated.
			return Value?.Count > 0;
		}

		protected override string ToDisplayString(ICollection<string> value)
		{
			if (value == null)
			{
				// A null collection displays as an empty string rather than null.
				return string.Empty;
			}

			return string.Join(", ", value);
		}

		protected override ICollection<string> GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
		{
			return LoadStrings(root, binding.FieldPath);
		}

		protected override void SaveValue(JToken root, ISimplePrimitiveBinding binding)
		{
			SaveStrings(root, binding.FieldPath, Value, false);
		}
	}
}
