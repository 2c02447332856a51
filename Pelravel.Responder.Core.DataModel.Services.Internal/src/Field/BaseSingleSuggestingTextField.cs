/*
 * A free-text string field that draws suggestions from a code table. Select, taken from the spec's
 * code binding, names the code property that supplies the text. The default is null without a spec
 * default; otherwise it is the selected property of the code found through the code-binding
 * default, or else the spec default string itself. Values are loaded and saved as plain strings at
 * the binding's path and displayed unchanged.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public abstract class BaseSingleSuggestingTextField<TFieldSpec> :
        BaseCodeField<string, TFieldSpec, ISuggestingTextCodeFieldTypeBinding, ISimplePrimitiveBinding>
        ,ISuggestingTextField, ISimpleValueSource<string>
        where TFieldSpec : ISingleSuggestingTextFieldTypeSpec
    {
        protected BaseSingleSuggestingTextField(
            ILogger<BaseSingleSuggestingTextField<TFieldSpec>> logger, IFieldContext context,
            ICodePrimitiveFieldConfig<TFieldSpec, ISimplePrimitiveBinding, ISuggestingTextCodeFieldTypeBinding> fieldConfig)
            : base(logger, context, fieldConfig, DataType.String)
        {
            // Captured once at construction; it is null when the spec has no code binding.
            Select = FieldTypeSpec.CodeBinding?.Select;
        }

        public TextFieldTypeCase TextFieldTypeCase => FieldTypeSpec.Case;

        /// <summary>
        /// For example, a spec default "X" with an empty CodeBinding.Default skips the lookup and
        /// returns "X". The same happens when the lookup finds no code.
        /// </summary>
        protected override string? GetDefaultValue()
        {
            if (FieldTypeSpec.Default == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(CodeBinding.Default))
            {
                var code = CodeTable.GetCodeWithCaseInsensitiveFallback(CodeBinding.Default, FieldTypeSpec.Default);

                if (code != null)
                {
                    // Returns the code's property named by Select, not the code itself, so the
                    // default is text like any typed value.
                    return code.GetCodeProperty(Select);
                }
            }

            return FieldTypeSpec.Default;
        }

        public string? Select { get; }

        /// <summary>
        /// No formatting is applied; the stored text is shown as it is.
        /// </summary>
        protected override string ToDisplayString(string? value)
        {
            return value;
        }

        protected override string? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
        {
            return LoadString(root, binding.FieldPath);
        }

        /// <summary>
        /// Unlike the single-choice field, Value is written even when it is null.
        /// </summary>
        protected override void SaveValue(JToken root, ISimplePrimitiveBinding binding)
        {
            SaveString(root, binding.FieldPath, Value);
        }
    }
}
