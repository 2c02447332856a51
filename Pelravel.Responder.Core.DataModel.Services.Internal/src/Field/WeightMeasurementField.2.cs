/*
 * A weight field holding either a single value or a min-max range; the field type's variant
 * chooses which. Typed text is parsed into a weight value in that mode. Loading reads an integer
 * from the exact-or-min path and, when one is bound, another from the max path.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Text;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class WeightMeasurementField : BaseBoundRangeField<IMeasurementFieldTypeSpec>, IInternalWeightMeasurementField, IWeightMeasurementField
{
    public WeightMeasurementField(IFieldContext context, IPrimitiveFieldConfig<IMeasurementFieldTypeSpec, IRangePrimitiveBinding> fieldConfig)
        : base(context.LoggerFactory.CreateLogger<WeightMeasurementField>(), context, fieldConfig, DataType.WeightMeasurement)
    {
    }

    /// <summary>
    /// Read from the type spec on every access, so parsing, the validation message and loading all
    /// use the same mode.
    /// </summary>
    public override bool IsRange => FieldTypeSpec.Variant.IsRangeVariant();

    public override string GetParseFailedValidationMessage()
    {
        // The failure message names a range or a single weight to match the current mode.
        return IsRange ? Resources.DataModel_InvalidWeightRange : Resources.DataModel_InvalidWeight;
    }

    protected override bool TryParse(string text, out IRangeValue result)
    {
        // The parsed value is assigned to result even when parsing fails, as an out parameter
        // requires.
        var success = WeightMeasurementValue.TryParse(text, IsRange, out var value);
        result = value;
        return success;
    }

    protected override IRangeValue GetLoadedValue(JToken root, IRangePrimitiveBinding binding)
    {
        var exact = LoadInteger(root, binding.ExactOrMinPath);
        var max = binding.HasMaxPath() ? LoadInteger(root, binding.MaxPath) : null;

        // With no exact value, nothing is loaded. A missing or unbound max falls back to the exact
        // value, so exact 70 with no max gives 70 to 70, and exact 70 with max 80 gives 70 to 80.
        // The last argument is true only when a max was actually read.
        return exact != null
            ? new WeightMeasurementValue(new(exact.Value), new(max ?? exact.Value), IsRange, max != null)
            : null;
    }
}
