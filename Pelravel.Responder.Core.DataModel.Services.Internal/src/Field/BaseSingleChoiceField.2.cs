/*
 * A single-choice field whose value is one Code from a code table, or a raw string when the loaded
 * value has no matching code. The default is resolved through the code table from the spec and
 * code-binding defaults. Loading reads both the code and the unrepresentable string at the
 * binding's path. Saving writes the code if there is one, otherwise the raw string, otherwise
 * nothing.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public abstract class BaseSingleChoiceField<TFieldTypeSpec> :
        BaseChoiceField<Configuration.Models.Shared.CodeTable.Code, IChoiceFieldTypeCodeBinding, TFieldTypeSpec>
        where TFieldTypeSpec : ISimpleChoiceFieldTypeSpec
    {
        protected BaseSingleChoiceField(ILogger<BaseSingleChoiceField<TFieldTypeSpec>> logger, IFieldContext context,
            ICodePrimitiveFieldConfig<TFieldTypeSpec, IChoicePrimitiveBinding, IChoiceFieldTypeCodeBinding> fieldConfig) :
            base(logger, context, fieldConfig, DataType.Code)
        {
        }

        /// <summary>
        /// With no spec default there is no default code. Otherwise the code table lookup takes the
        /// code binding's default and the spec default, and its result may itself be null.
        /// </summary>
        protected override Configuration.Models.Shared.CodeTable.Code? GetDefaultValue()
        {
            return FieldTypeSpec.Default != null
                ? CodeTable.GetCodeWithCaseInsensitiveFallback(CodeBinding.Default, FieldTypeSpec.Default)
                : null;
        }

        protected override Configuration.Models.Shared.CodeTable.Code? GetLoadedValue(JToken root,
            IChoicePrimitiveBinding binding)
        {
            return LoadCode(root, binding.FieldPath, CodeTable, binding.CodeBinding);
        }

        protected override string? GetUnrepresentableValue(JToken root, IChoicePrimitiveBinding binding)
        {
            return LoadUnrepresentableCode(root, binding.FieldPath);
        }

        /// <summary>
        /// A null value displays as an empty string, so the display text is never null.
        /// </summary>
        protected override string ToDisplayString(Configuration.Models.Shared.CodeTable.Code? value)
        {
            return value != null ? value.GetPrimaryDisplayValue(CodeBinding.PrimaryDisplay) : string.Empty;
        }

        /// <summary>
        /// Value takes precedence over UnrepresentableValue. When both are null nothing is written,
        /// so whatever is already at the path in root stays as it is.
        /// </summary>
        protected override void SaveValue(JToken root, IChoicePrimitiveBinding binding)
        {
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
