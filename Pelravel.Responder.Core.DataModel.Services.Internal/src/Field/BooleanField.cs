/*
 * Implements a nullable boolean form field that reads and writes one JSON path and converts
 * between the stored value and text using two configurable labels. The constructor builds the true
 * and false labels from the field type spec. TryParse and ToDisplayString both use the labels'
 * current Value, so text shown for a value parses back to that value. Dispose releases both labels
 * before the base class.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Infrastructure.Util.Text;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class BooleanField : BaseSimpleBoundPrimitiveField<bool?, IBooleanFieldTypeSpec, ISimplePrimitiveBinding>,
    IBooleanField
{
    public BooleanField(IFieldContext context, IBooleanFieldConfig config)
        : base(context.LoggerFactory.CreateLogger<BooleanField>(), context, config, DataType.Boolean)
    {
        // Both labels are created here from the spec's text and its translations, and this field
        // owns them until Dispose.
        TrueLabel = context.CreateLabel(FieldTypeSpec.TrueLabel, FieldTypeSpec.TrueLabelTranslations);
        FalseLabel = context.CreateLabel(FieldTypeSpec.FalseLabel, FieldTypeSpec.FalseLabelTranslations);
    }

    public IDynamicLabel TrueLabel { get; }
    public IDynamicLabel FalseLabel { get; }

    /// <summary>
    /// The labels were created by this field, so they are disposed here before the base class tears
    /// down the rest.
    /// </summary>
    public override void Dispose()
    {
        TrueLabel.Dispose();
        FalseLabel.Dispose();
        base.Dispose();
    }

    protected override bool? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadBoolean(root, binding.FieldPath);
    }

    protected override bool TryParse(string text, out bool? value)
    {
        // bool.TryParse is tried first and matches "true" or "false" in any case, so it wins over
        // the labels: a true label of "False" would still parse to false.
        if (bool.TryParse(text, out var boolValue))
        {
            value = boolValue;
            return true;
        }

        // Label matching uses invariant culture and ignores case, so "YES" matches a true label of
        // "Yes".
        if (string.Equals(text, TrueLabel.Value, StringComparison.InvariantCultureIgnoreCase))
        {
            value = true;
            return true;
        }

        if (string.Equals(text, FalseLabel.Value, StringComparison.InvariantCultureIgnoreCase))
        {
            value = false;
            return true;
        }

        // Text that is neither a boolean literal nor a label gives null and reports failure.
        value = null;
        return false;
    }

    protected override string ToDisplayString(bool? value)
    {
        // A null value shows as empty text rather than either label.
        if (value == null)
        {
            return string.Empty;
        }

        return value.Value ? TrueLabel.Value : FalseLabel.Value;
    }

    protected override void SaveValue(JToken root, ISimplePrimitiveBinding binding)
    {
        SaveBoolean(root, binding.FieldPath, Value);
    }

    /// <summary>
    /// The default comes straight from the spec and may itself be null.
    /// </summary>
    protected override bool? GetDefaultValue()
    {
        return FieldTypeSpec.Default;
    }
}
