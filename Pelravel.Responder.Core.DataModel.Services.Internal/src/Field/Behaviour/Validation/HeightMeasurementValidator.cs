/*
 * Validates height measurements against the minimum and maximum from the measurement type spec,
 * names the field as height in messages, and formats bounds through HeightParsedValue.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;
using Pelravel.Responder.Infrastructure.System.Culture;
using Resources = Pelravel.Responder.Core.DataModel.Services.Properties.Resources;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class HeightMeasurementValidator
    : BaseMeasurementValidator<IInternalHeightMeasurementField>
{
    public HeightMeasurementValidator(ICultureService cultureService, IMeasurementFieldTypeSpec fieldTypeSpec)
        : base(cultureService, fieldTypeSpec.MinValue, fieldTypeSpec.MaxValue)
    {
    }

    protected override string GetFieldName()
    {
        return Resources.DataModel_Height;
    }

    protected override string FormatValue(long value)
    {
        // Each bound is wrapped in a HeightParsedValue, and its ToString output becomes the
        // display text in the error message.
        return new HeightParsedValue(value, false).ToString();
    }
}
