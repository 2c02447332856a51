/*
 * A plain text field holding one string bound to a JSON path. Its default comes from the field
 * type spec, it loads and saves the string at the binding's path, and its display string is the
 * value itself. The spec's variant marks it as multiline or credential, and its case setting is
 * exposed as TextFieldTypeCase.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Text;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public class TextField : BaseSimpleBoundPrimitiveField<string, ITextFieldTypeSpec, ISimplePrimitiveBinding>, ITextField
    {
        public TextField(
            IFieldContext context,
            ITextFieldConfig fieldConfig
        ) : base(
            context.LoggerFactory.CreateLogger<TextField>(),
            context,
            fieldConfig,
            DataType.String
        ) { }

        public bool IsMultiline => FieldTypeSpec.Variant == TextFieldTypeVariant.Multiline;

        public bool IsCredential => FieldTypeSpec.Variant == TextFieldTypeVariant.Credential;

        public TextFieldTypeCase TextFieldTypeCase => FieldTypeSpec.Case;

        protected override string GetDefaultValue()
        {
            return FieldTypeSpec.Default;
        }

        protected override string GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
        {
            return LoadString(root, binding.FieldPath);
        }

        protected override bool SetValueUnsafe(object value, IFormUpdateContext context)
        {
            // Any incoming object is stored as its ToString() text, so the number 42 becomes "42";
            // null stays null.
            return base.SetValueUnsafe(value?.ToString(), context);
        }

        protected override string ToDisplayString(string value) => value;

        protected override bool IsCurrentValuePrefix(string newValue)
        {
            // Passes the current value first and the new value second to TextUtil.IsPrefixOf.
            return TextUtil.IsPrefixOf(Value, newValue);
        }

        protected override void SaveValue(JToken root, ISimplePrimitiveBinding binding)
        {
            SaveString(root, binding.FieldPath, Value);
        }
    }
}
