/*
 * Implements a field holding a captured signature stored as one JSON object at a path. The base
 * class calls these overrides: there is no default, loading deserializes a SignatureValue, saving
 * writes it only when present, and display text lists its size and strokes. A prompt label is
 * built from the field type config at construction and disposed with the field.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using DataType = Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource.DataType;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class SignatureField(
    IFieldContext context,
    ISignatureFieldConfig fieldConfig) : 
    BaseSimpleBoundPrimitiveField<SignatureValue?, ISignatureFieldTypeSpec, ISimplePrimitiveBinding>(
        context.LoggerFactory.CreateLogger<SignatureField>(), context, fieldConfig, DataType.Signature),
    ISignatureField
{
    /// <summary>
    /// Created once from the configured prompt and its translations and kept for the field's
    /// lifetime.
    /// </summary>
    public IDynamicLabel PromptLabel { get; } = context.CreateLabel(fieldConfig.FieldType.PromptLabel, fieldConfig.FieldType.PromptLabelTranslations);
        
    protected override SignatureValue? GetDefaultValue()
    {
        return null;
    }
    
    protected override SignatureValue? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadObject<SignatureValue?>(root, binding.FieldPath);
    }
    
    protected override void SaveValue(JToken? root, ISimplePrimitiveBinding binding)
    {
        // When Value is null nothing is written to root for this path.
        if (Value != null)
        {
            SaveObject(root, binding.FieldPath, Value);
        }
    }

    protected override string ToDisplayString(SignatureValue? value)
    {
        if (value is not { } signature)
        {
            return string.Empty;
        }
        // A 300 by 120 signature shows as "300, 120, " followed by the ToString of Strokes.
        return $"{signature.AvailableWidth}, {signature.AvailableHeight}, {signature.Strokes}";
    }

    /// <summary>
    /// The prompt label is released before the base so it is disposed along with the field.
    /// </summary>
    public override void Dispose()
    {
        PromptLabel.Dispose();
        base.Dispose();
    }
}
