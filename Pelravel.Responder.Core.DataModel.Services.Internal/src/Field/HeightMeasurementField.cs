/*
 * A form field for heights that holds either a single value or a range, depending on the variant
 * in its type spec. Text input is checked by HeightMeasurementValue parsing. Stored values are
 * read from one or two integer paths in a JSON record and combined into a single
 * HeightMeasurementValue.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class HeightMeasurementField :
    BaseBoundRangeField<IMeasurementFieldTypeSpec>,
    IInternalHeightMeasurementField
{
    public HeightMeasurementField(IFieldContext context, IMeasurementFieldConfig fieldConfig) :
        base(context.LoggerFactory.CreateLogger<HeightMeasurementField>(), context,
            fieldConfig, DataType.Height)
    {
    }

    /// <summary>
    /// Both parsing and the choice of validation message follow this flag, so the variant decides
    /// whether range input is expected.
    /// </summary>
    public override bool IsRange => FieldTypeSpec.Variant.IsRangeVariant();

    public override string GetParseFailedValidationMessage()
        => IsRange ? Resources.DataModel_InvalidHeightRange : Resources.DataModel_InvalidHeight;

    protected override bool TryParse(string text, out IRangeValue result)
    {
        // IsRange is passed on, so the parser is told whether a range is expected.
        var success = HeightMeasurementValue.TryParseValid(text, IsRange, out var heightMeasurementValue);
        result = heightMeasurementValue;
        return success;
    }

    protected override IRangeValue? GetLoadedValue(JToken root, IRangePrimitiveBinding binding)
    {
        var exactOrMin = LoadInteger(root, binding.ExactOrMinPath);
        var max = binding.HasMaxPath() ? LoadInteger(root, binding.MaxPath) : null;

        // A missing exact-or-minimum value yields no loaded value, even when a maximum is stored.
        if (exactOrMin == null)
            return null;

        // Without a stored maximum, the upper part repeats the lower one and the last flag is
        // false. For example, 180 with no max gives 180 and 180 with the flag false, while 180
        // with max 190 gives 180 and 190 with the flag true. Both loaded parts are read as total inches.
        return new HeightMeasurementValue(new HeightParsedValue(exactOrMin.Value, allowShorthand: false),
            new HeightParsedValue(max ?? exactOrMin.Value, allowShorthand: false), IsRange, max != null);
    }
}
