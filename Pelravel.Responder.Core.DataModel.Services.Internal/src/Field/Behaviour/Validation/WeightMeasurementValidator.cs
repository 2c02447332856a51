/*
 * Configures the shared measurement validation for weight fields with the spec's min and max, a
 * weight label, and plain integer formatting of values.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class WeightMeasurementValidator
    : BaseMeasurementValidator<IInternalWeightMeasurementField>
{
    public WeightMeasurementValidator(
        ICultureService cultureService,
        IMeasurementFieldTypeSpec fieldTypeSpec
    )
        : base(cultureService, fieldTypeSpec.MinValue, fieldTypeSpec.MaxValue) { }

    protected override string GetFieldName()
    {
        // The name shown in messages comes from the localized resources.
        return Resources.DataModel_Weight;
    }

    protected override string FormatValue(long value)
    {
        // Uses the current culture's default long formatting, with no unit appended.
        return value.ToString();
    }
}
