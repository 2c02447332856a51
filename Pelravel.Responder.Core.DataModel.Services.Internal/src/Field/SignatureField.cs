/*
 * A signature-capture field whose value is a SignatureValue, read from and written to its
 * binding's JSON path as an object. It starts empty and owns a prompt label built from the field
 * type's prompt text and translations, which it disposes along with itself.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public class SignatureField : BaseSimpleBoundPrimitiveField<SignatureValue?, ISignatureFieldTypeSpec, ISimplePrimitiveBinding>, ISignatureField
    {
        public IDynamicLabel PromptLabel { get; }

        public SignatureField(
            IFieldContext context,
            ISignatureFieldConfig fieldConfig
        ) : base(
            context.LoggerFactory.CreateLogger<SignatureField>(),
            context,
            fieldConfig,
            Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource.DataType.Signature
        )
        {
            PromptLabel = context.CreateLabel(fieldConfig.FieldType.PromptLabel, fieldConfig.FieldType.PromptLabelTranslations);
        }

        protected override SignatureValue? GetDefaultValue()
        {
            return null;
        }

        protected override SignatureValue? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
        {
            return LoadObject(root, binding.FieldPath);
        }

        protected override void SaveValue(JToken root, ISimplePrimitiveBinding binding)
        {
            // With no signature nothing is written, so whatever is already at the path stays in
            // the JSON.
            if (Value is { } value)
            {
                SaveObject(root, binding.FieldPath, value);
            }
        }


        protected override string ToDisplayString(SignatureValue? value)
        {
            // No signature displays as an empty string; otherwise width, height and strokes are
            // joined with commas, for example a 300 by 120 area gives "300, 120, " followed by the
            // strokes' string form.
            if (value is not { } valueObj)
            {
                return string.Empty;
            }
            return $"{valueObj.AvailableWidth}, {valueObj.AvailableHeight}, {valueObj.Strokes}";
        }

        public override void Dispose()
        {
            // The label was created by this field, so it is disposed here before the base class
            // releases the rest.
            PromptLabel.Dispose();
            base.Dispose();
        }
    }
}
