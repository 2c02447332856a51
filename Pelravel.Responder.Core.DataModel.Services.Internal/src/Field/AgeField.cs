/*
 * Implements an age field that reads, validates and writes an age or age range against JSON
 * bindings, with its shape set by the variant on the field type spec. The P1 variant keeps the
 * whole value as one string at the exact-or-min path. Other variants keep min and max at separate
 * paths when the binding has a max path. Text that cannot be parsed is kept as an unrepresentable
 * value and written back on save in the same layout, so the entered text is not lost.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class AgeField : BaseBoundRangeField<IAgeFieldTypeSpec>, IInternalAgeField
{
    public override bool IsRange => FieldTypeSpec.Variant.IsRangeVariant();
    public bool IsP1Variant => FieldTypeSpec.Variant.IsP1Variant();

    public AgeField(IFieldContext context, IAgeFieldConfig? config)
        : base(context.LoggerFactory.CreateLogger<AgeField>(), context, config, DataType.Age)
    { }

    public override String GetParseFailedValidationMessage()
    {
        // Zero gets its own message, checked on the raw text that failed to parse, before the
        // choice between the range and single-age messages.
        if(IsZeroAge(this.UnrepresentableValue))
            return Resources.DataModel_InvalidAge_IBR_Zero;
        else if(this.IsRange)
            return Resources.DataModel_InvalidAgeRange;
        else
            return Resources.DataModel_InvalidAge;
    }

    /// <summary>
    /// True for a bare "0" or for combined text whose min part is "0", so both "0" on its own and a
    /// range starting at 0 count as zero.
    /// </summary>
    private Boolean IsZeroAge(String value) => "0".Equals(value) || SeparatedValue.Separate(value).Min == "0";

    protected override Boolean TryParse(String text, [NotNullWhen(true)] out IRangeValue? result)
    {
        // The IsRange flag is passed in, so AgeRangeValue applies either range rules or single-age
        // rules to the same text.
        Boolean res = AgeRangeValue.TryParseValid(text, this.IsRange, out AgeRangeValue? parsedValue);
        result = parsedValue;
        return res;
    }

    protected override IRangeValue? GetLoadedValue(JToken root, IRangePrimitiveBinding binding)
    {
        String? min = LoadString(root, binding.ExactOrMinPath);
        // Without a max path, max stays null and min is the only input.
        String? max = binding.HasMaxPath() ? LoadString(root, binding.MaxPath) : null;

        return this.IsP1Variant ? LoadP1Variant(min) : LoadNonP1Variant(min, max);
    }

    private IRangeValue? LoadP1Variant(String? value)
    {
        // P1 keeps the whole value, including any range, in one string, so it is parsed as a
        // whole, just as SaveP1Variant writes it.
        return TryParse(value, out IRangeValue? parsedValue) ? parsedValue : null;
    }

    private IRangeValue? LoadNonP1Variant(String? min, String? max)
    {
        // The success flags are not used here; whether the pair is usable is decided by
        // IsRepresentable on the combined value below.
        AgeParsedValue.TryParse(min, out AgeParsedValue parsedMin);
        AgeParsedValue.TryParse(max, out AgeParsedValue parsedMax);
        AgeRangeValue value = new AgeRangeValue(parsedMin, parsedMax, this.IsRange);

        return value.IsRepresentable ? value : null;
    }

    protected override String? GetUnrepresentableValue(JToken root, IRangePrimitiveBinding binding)
    {
        String? min = LoadString(root, binding.ExactOrMinPath);
        String? max = binding.HasMaxPath() ? LoadString(root, binding.MaxPath) : null;

        // Keeps the same layout as loading, so SaveNonP1UnRepresentableValue can later split the
        // combined text back into its min and max parts.
        return this.IsP1Variant ? min : new SeparatedValue(min, max).ToCombinedValue();
    }

    protected override void SaveValue(JToken root, IRangePrimitiveBinding binding)
    {
        // A parsed value takes priority over leftover raw text; if neither exists, nothing is
        // written.
        if(this.Value is AgeRangeValue value && value.IsRepresentable)
        {
            if(this.IsP1Variant)
                SaveP1Variant(value, root, binding);
            else
                SaveNonP1Variant(value, root, binding);
        }
        else if(this.UnrepresentableValue is not null)
        {
            if(this.IsP1Variant)
                SaveP1UnRepresentableValue(this.UnrepresentableValue, root, binding);
            else
                SaveNonP1UnRepresentableValue(this.UnrepresentableValue, root, binding);
        }
    }

    private void SaveP1Variant(AgeRangeValue value, JToken root, IRangePrimitiveBinding binding)
    {
        SaveString(root, binding.ExactOrMinPath, value.DisplayValue);
    }

    private void SaveNonP1Variant(AgeRangeValue value, JToken root, IRangePrimitiveBinding binding)
    {
        SaveString(root, binding.ExactOrMinPath, value.MinValue.DisplayValue);

        // Max is written only when three things hold: the field is a range, it has a max value,
        // and the binding has a path to hold it.
        if(binding.HasMaxPath() && this.Value.Max.HasValue && this.Value.IsRange)
            SaveString(root, binding.MaxPath, value.MaxValue.DisplayValue);
    }

    private void SaveP1UnRepresentableValue(String value, JToken root, IRangePrimitiveBinding binding)
    {
        SaveString(root, binding.ExactOrMinPath, value);
    }

    private void SaveNonP1UnRepresentableValue(String value, JToken root, IRangePrimitiveBinding binding)
    {
        // Splits the combined text built by GetUnrepresentableValue back into its min and max
        // parts.
        var separatedValue = SeparatedValue.Separate(value);

        SaveString(root, binding.ExactOrMinPath, separatedValue.Min);

        if(binding.HasMaxPath())
            SaveString(root, binding.MaxPath, separatedValue.Max);
    }

    /// <summary>
    /// An Age from a calculation is converted to a range value shaped by IsRange; if that
    /// conversion fails, the original value goes to the base class unchanged.
    /// </summary>
    public override Boolean SetValueFromCalculation(Object? value, IFormUpdateContext context) =>
            value is Age age && AgeRangeValue.FromAge(age, this.IsRange, out AgeRangeValue? rangeValue)
                    ? base.SetValueFromCalculation(rangeValue, context)
                    : base.SetValueFromCalculation(value, context);
}
