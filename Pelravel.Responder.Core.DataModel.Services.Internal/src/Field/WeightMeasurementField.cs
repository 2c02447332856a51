/*
 * Binds a weight, entered either as one figure or as a low-high range, to one or two integer paths
 * of a JSON record. Whether the field is a range comes from the variant in its type spec. That
 * flag steers parsing, picks the validation message and decides how loaded numbers are wrapped
 * into a WeightMeasurementValue.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class WeightMeasurementField(IFieldContext context, IPrimitiveFieldConfig<IMeasurementFieldTypeSpec, IRangePrimitiveBinding> fieldConfig)
    : BaseBoundRangeField<IMeasurementFieldTypeSpec>(context.LoggerFactory.CreateLogger<WeightMeasurementField>(),
            context,
            fieldConfig,
            DataType.Weight),
        IInternalWeightMeasurementField,
        IWeightMeasurementField
{
    public override bool IsRange => FieldTypeSpec.Variant.IsRangeVariant();

    public override string GetParseFailedValidationMessage()

    {
        if (!IsRange)
        {
            return Resources.DataModel_InvalidWeight;
        }

        return Resources.DataModel_InvalidWeightRange;
    }

    /// <summary>
    /// The out value is copied from the parser whether or not parsing succeeded. The returned flag
    /// is what tells the base field whether to use it.
    /// </summary>
    protected override bool TryParse(string text, out IRangeValue result)
    {
        var success = WeightMeasurementValue.TryParse(text, IsRange, out var weight);
        result = weight;
        return success;
    }

    /// <summary>
    /// The exact-or-minimum path must hold an integer, or null is returned even if the max path has
    /// a value. With min 70 and max 80 stored, the result spans 70 to 80 and its last flag is true.
    /// With only 70 stored, both ends are 70 and the flag is false, which marks that no maximum was
    /// read.
    /// </summary>
    protected override IRangeValue? GetLoadedValue(JToken root, IRangePrimitiveBinding binding)
    {
        var singleAnswer = LoadInteger(root, binding.ExactOrMinPath);
        // The max path is read only when the binding has one. Otherwise the upper bound stays
        // null.
        var upperBound = binding.HasMaxPath() ? LoadInteger(root, binding.MaxPath) : null;
        if (singleAnswer != null)
        {
            return new WeightMeasurementValue(new WeightParsedValue(singleAnswer.Value), new WeightParsedValue(upperBound ?? singleAnswer.Value), IsRange, upperBound != null);
        }

        return null;
    }
}
