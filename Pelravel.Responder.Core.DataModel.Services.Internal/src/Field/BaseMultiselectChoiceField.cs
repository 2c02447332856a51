/*
 * Models a multiselect field whose value is a collection of codes from the field's code table.
 * Loading and saving go through the base choice-field helpers using the binding's field path and
 * code binding. Defaults are resolved from the field type spec's default strings and cached. The
 * display form is each code's primary display value joined by commas.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public abstract class BaseMultiselectChoiceField<TFieldTypeSpec> : 
	BaseChoiceField<ICollection<Code>, IChoiceFieldTypeCodeBinding, TFieldTypeSpec>
	where TFieldTypeSpec : IMultiselectChoiceFieldTypeSpec
{
	/// <summary>
	/// Holds the resolved default codes. Caching makes GetDefaultValue return the same list
	/// instance on each call once any defaults exist, so reference-based comparisons in the base
	/// class can match a value that came from the default.
	/// </summary>
	private List<Code> _defaultCodes;

	protected BaseMultiselectChoiceField(ILogger<BaseMultiselectChoiceField<TFieldTypeSpec>> logger, IFieldContext context, ICodePrimitiveFieldConfig<TFieldTypeSpec, IChoicePrimitiveBinding, IChoiceFieldTypeCodeBinding> fieldConfig) : base(logger, context, fieldConfig, DataType.CodedValueCollection)
	{
	}

	protected override ICollection<Code> GetLoadedValue(JToken root, IChoicePrimitiveBinding binding)
	{
		// Uses the invalid-code fallback when loading, so a stored entry that is not in the code
		// table can still be held in the collection.
		return LoadCodesWithInvalidCodeFallback(root, binding.FieldPath, CodeTable, binding.CodeBinding);
	}

	protected override void SaveValue(JToken root, IChoicePrimitiveBinding binding)
	{
		SaveCodes(root, binding.FieldPath, Value, binding.CodeBinding);
	}

	private string ToSavedString(Code code, IChoicePrimitiveBinding binding)
	{
		if (code is InvalidCode invalidCode)
		{
			return invalidCode.InvalidValue;
		}
		return code.GetCodeProperty(binding.CodeBinding);
	}

	private SavedCode ToSavedCode(Code code)
	{
		if (code is not InvalidCode invalidCode)
		{
			return new SavedCode(code);
		}

		return new SavedCode()
		{
			Description = invalidCode.InvalidValue
		};
	}

	protected override string ToDisplayString(ICollection<Code> values)
	{
		// Example: codes whose primary display values are "Red" and "Blue" produce "Red, Blue".
		var displayableValues = values.ToNonNull().Select(code => code.GetPrimaryDisplayValue(CodeBinding.PrimaryDisplay));
		return string.Join(", ", displayableValues);
	}

	protected override bool CalculateIsPopulated()
	{
		// A null Value makes the comparison false, so both null and empty collections count as
		// unpopulated.
		return Value?.Count > 0;
	}

	protected override ICollection<Code> GetDefaultValue()
	{
		// If GetDefaultCodes returns null, the field stays null and the lookup runs again on the
		// next call.
		return _defaultCodes ??= GetDefaultCodes();
	}

	private List<Code> GetDefaultCodes()
	{
		// Each default string is looked up in the code table, and lookups that return null are
		// dropped. Example: defaults ["A", "zz"] where only "A" resolves give a one-code list.
		// Null Defaults give null.
		var d = FieldTypeSpec.Defaults?.Select(def => CodeTable.GetCodeWithCaseInsensitiveFallback(CodeBinding.Default, def)).Where(x => x != null);
		return d?.ToList();
	}
}
