/*
 * Holds a single-choice value as one Code from a code table. Loading reads the code at the
 * binding's field path. When no code matches, the raw stored text is kept as an unrepresentable
 * value. Saving writes whichever of the two is present.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
  public abstract class BaseSingleChoiceField<TFieldTypeSpec>
    : BaseChoiceField<
      Code,
      IChoiceFieldTypeCodeBinding,
      TFieldTypeSpec>
    where TFieldTypeSpec : ISimpleChoiceFieldTypeSpec
  {
    protected BaseSingleChoiceField(
      ILogger<BaseSingleChoiceField<TFieldTypeSpec>> logger,
      IFieldContext context,
      ICodePrimitiveFieldConfig<TFieldTypeSpec, IChoicePrimitiveBinding, IChoiceFieldTypeCodeBinding> fieldConfig)
      : base(logger, context, fieldConfig, DataType.CodedValue)
    {

    }

    protected override Code? GetDefaultValue()
    {
      // A default is resolved only when the spec defines one. The lookup falls back to a
      // case-insensitive match, and the result is null when no code table is available.
      return FieldTypeSpec.Default != null
        ? CodeTable?.GetCodeWithCaseInsensitiveFallback(CodeBinding.Default, FieldTypeSpec.Default)
        : null;
    }


    protected override Code? GetLoadedValue(
      JToken root,
      IChoicePrimitiveBinding binding)
    {
      return LoadCode(root, binding.FieldPath, CodeTable, binding.CodeBinding);
    }


    // Called only when no code was resolved, so a single load never yields both a Code and
    // unrepresentable text.
    protected override string? GetUnrepresentableValue(
      JToken root,
      IChoicePrimitiveBinding binding)
    {
      return LoadUnrepresentableCode(root, binding.FieldPath);
    }


    protected override string ToDisplayString(Code? value)
    {
      // A null value is shown as an empty string. Otherwise the code's primary display value,
      // chosen by the code binding, is shown.
      return value != null
        ? value.GetPrimaryDisplayValue(CodeBinding.PrimaryDisplay)
        : string.Empty;
    }


    protected override void SaveValue(JToken root, IChoicePrimitiveBinding binding)
    {
      // A resolved Code takes priority over raw text. When both are null, nothing at the field
      // path is written.
      if (Value != null)
      {
        SaveCode(root, binding.FieldPath, Value, binding.CodeBinding);
      }
      else if (UnrepresentableValue != null)
      {
        SaveString(root, binding.FieldPath, UnrepresentableValue);
      }
    }
  }
}
