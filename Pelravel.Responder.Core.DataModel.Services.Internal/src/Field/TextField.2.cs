/*
 * Implements a plain text field stored as a string at one JSON path. The base class calls these
 * overrides to get the default from the type spec, load and save the string, and show the value as
 * is. Incoming values of any type are turned into strings before the base stores them, and the
 * variant in the type spec decides whether the field is multiline or secret.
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
using DataType = Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource.DataType;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class TextField(
    IFieldContext context,
    ITextFieldConfig fieldConfig) : 
    BaseSimpleBoundPrimitiveField<string?, ITextFieldTypeSpec, ISimplePrimitiveBinding>(
        context.LoggerFactory.CreateLogger<TextField>(), context, fieldConfig, DataType.Text),
    ITextField
{
    /// <summary>
    /// The two flags compare the same Variant, so at most one of IsMultiline and IsCredential is
    /// true.
    /// </summary>
    public bool IsMultiline => FieldTypeSpec.Variant == TextFieldTypeVariant.Multiline;

    public bool IsCredential => FieldTypeSpec.Variant == TextFieldTypeVariant.Secret;

    public TextFieldTypeCase TextFieldTypeCase => FieldTypeSpec.Case;
        
    protected override string? GetDefaultValue()
    {
        return FieldTypeSpec.Default;
    }
    
    protected override string? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadString(root, binding.FieldPath);
    }

    /// <summary>
    /// Converts any incoming object to text first, so 42 is stored as "42"; null stays null.
    /// </summary>
    protected override bool SetValueUnsafe(object? value, IFormUpdateContext context)
    {
        return base.SetValueUnsafe(value?.ToString(), context);
    }

    protected override string? ToDisplayString(string? value)
    {
        return value;
    }

    /// <summary>
    /// Compares through TextUtil.IsPrefixOf with the current Value as the first argument and the
    /// new value as the second.
    /// </summary>
    protected override bool IsCurrentValuePrefix(string? newValue)
    {
        return TextUtil.IsPrefixOf(Value, newValue);
    }

    /// <summary>
    /// Writes the current Value, which may be null.
    /// </summary>
    protected override void SaveValue(JToken? root, ISimplePrimitiveBinding binding)
    {
        SaveString(root, binding.FieldPath, Value);
    }
}
