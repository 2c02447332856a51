/*
 * Implements a field whose value is a collection of strings stored at one JSON path. The base
 * class drives loading, saving and display by calling the overrides here: the default comes from
 * the type spec, values are read and written as string lists at the binding's field path, and
 * display text joins them into one separated string.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Newtonsoft.Json.Linq;
using DataType = Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource.DataType;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class MultiselectTextField(
    IFieldContext context,
    IMultiselectTextFieldConfig fieldConfig) : 
    BaseSimpleBoundPrimitiveField<ICollection<string>?, IMultiselectTextFieldTypeSpec, ISimplePrimitiveBinding>(
        context.LoggerFactory.CreateLogger<MultiselectTextField>(), context, fieldConfig, DataType.StringCollection),
    IMultiselectTextField
{
    /// <summary>
    /// Passed straight through from the type spec on each read, so it follows the spec rather than
    /// holding a copy.
    /// </summary>
    public TextFieldTypeCase TextFieldTypeCase => FieldTypeSpec.Case;
        
    /// <summary>
    /// Wraps a non-empty configured default as a one-element collection, so a default of "N/A"
    /// gives ["N/A"]; a null or empty default gives null rather than an empty collection.
    /// </summary>
    protected override ICollection<string>? GetDefaultValue()
    {
        return !string.IsNullOrEmpty(FieldTypeSpec.Default) ? 
            [FieldTypeSpec.Default!] : null;
    }
    
    protected override ICollection<string>? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadStrings(root, binding.FieldPath);
    }
    
    protected override void SaveValue(JToken? root, ISimplePrimitiveBinding binding)
    {
        // Writes the current Value, not the argument of any caller, so the base must set Value
        // before saving.
        SaveStrings(root, binding.FieldPath, Value, false);
    }

    protected override string ToDisplayString(ICollection<string>? value)
    {
        // Turns the collection into one line of text through MultiTextParsing, the same separated
        // form used across multi-text values.
        return MultiTextParsing.FromMultiTextSeparatedValues(value);
    }
}
