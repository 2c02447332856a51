/*
 * Checks a whole-number measurement against optional lower and upper bounds fixed at construction,
 * and produces a localised error label for the first bound it breaks. Subclasses supply the
 * measurement's display name and the way a raw bound is formatted; both are used only when an
 * error message is built. The range check takes a flag saying whether the value is the low or the
 * high end of a range, and that flag picks the Min or Max wording in the message.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;
using Resources = Pelravel.Responder.Core.DataModel.Services.Properties.Resources;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public abstract class BaseMeasurementValidator<T> : BaseFieldTypeValidator<T>
    where T : IInternalRangeField
{
    /// <summary>
    /// Null means that side is unbounded. Lifted comparisons against a null bound evaluate to
    /// false, so the matching check below is skipped.
    /// </summary>
    private readonly int? _minRange;
    private readonly int? _maxRange;

    protected BaseMeasurementValidator(ICultureService cultureService, int? minRange, int? maxRange)
        : base(cultureService)
    {
        _minRange = minRange;
        _maxRange = maxRange;
    }

    protected abstract string GetFieldName();

    protected abstract string FormatValue(long value);

    private bool ValidateAsRange(IRangeValue value, out IDynamicLabel errorMessage)
    {
        if (value.Max <= value.Min)
        {
            errorMessage = new LocaleAwareResource(CultureService, () => Resources.DataModel_InvalidRange_RangeInverted);
            return false;
        }

        return ValidateValueInRange(value.Min.GetValueOrDefault(), true, out errorMessage)
               && ValidateValueInRange(value.Max.GetValueOrDefault(), false, out errorMessage);
    }


    private bool ValidateSingleValue(IRangeValue value, out IDynamicLabel errorMessage)
    {
        return ValidateValueInRange(value.Min.GetValueOrDefault(), true, out errorMessage);
    }

    private bool ValidateValueInRange(long value, bool isMinValue, out IDynamicLabel errorMessage)
    {
        // When both bounds are set and the value lies outside them, one message quotes both
        // limits, e.g. bounds 50 and 250 with a value of 300. Otherwise the single-sided checks
        // below run; with both bounds set and the value inside them, those checks pass as well.
        if (_minRange.HasValue && _maxRange.HasValue && (value < _minRange || value > _maxRange))
        {
            errorMessage = new LocaleAwareResource(CultureService, () => string.Format(Resources.DataModel_InvalidMeasurementRange,
                isMinValue ? Resources.DataModel_Min : Resources.DataModel_Max,
                GetFieldName(),
                FormatValue(_minRange.Value),
                FormatValue(_maxRange.Value)));

            return false;
        }

        // These checks can only fail when exactly one bound is set, so each message quotes only
        // its own limit, formatted through the subclass.
        if (value < _minRange)
        {
            errorMessage = new LocaleAwareResource(CultureService, () => string.Format(Resources.DataModel_InvalidMeasurementMin,
                isMinValue ? Resources.DataModel_Min : Resources.DataModel_Max,
                GetFieldName(),
                FormatValue(_minRange.Value)));

            return false;
        }


        if (value > _maxRange)
        {
            errorMessage = new LocaleAwareResource(CultureService, () => string.Format(Resources.DataModel_InvalidMeasurementMax,
                isMinValue ? Resources.DataModel_Min : Resources.DataModel_Max,
                GetFieldName(),
                FormatValue(_maxRange.Value)));

            return false;
        }

        // Reached when no bound is broken or when no bound is configured.
        errorMessage = null;
        return true;
    }
}
