/*
 * Checks measurement values against an optional allowed range given at construction. Subclasses
 * name the field and format numbers for messages. A range value must have its Max above its Min,
 * and then each end is checked on its own; a single value checks only its Min. The min or max word
 * in each message says which end failed.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public abstract class BaseMeasurementValidator<T> : BaseFieldTypeValidator<T>
    where T : IInternalRangeField
{
	private readonly int? _minRange;
	private readonly int? _maxRange;

	protected abstract string GetFieldName();

	protected BaseMeasurementValidator(ICultureService cultureService, int? minRange, int? maxRange) : base(cultureService)
	{
		_minRange = minRange;
		_maxRange = maxRange;
	}
	
	protected override bool IsValidForType(T field, IFormUpdateContext context, out IDynamicLabel? errorMessage)
	{
		// An empty field passes; otherwise the value's own range flag picks the check.
		if (field.Value is not { } value)
		{
			errorMessage = null;
			return true;
		}

		return value.IsRange
			? ValidateAsRange(value, out errorMessage)
			: ValidateSingleValue(value, out errorMessage);
	}

	private bool ValidateAsRange(IRangeValue value, out IDynamicLabel? errorMessage)
	{
		// A range is reported as inverted only when both ends are set and Max is not greater than
		// Min, so equal ends such as 5 to 5 count as inverted.
		var lowerBound = value.Max ?? default;
		var upperBound = value.Min ?? default;
		if (lowerBound <= upperBound && ( value.Max.HasValue && value.Min.HasValue))
		{
			errorMessage = new LocaleAwareResource(CultureService,
				() => Resources.DataModel_InvalidRange_RangeInverted);
			return false;
		}

		// Missing ends are checked as 0, so with an allowed range of 10 to 100 an unset end fails
		// as below the minimum.
		if (!ValidateValueInRange(value.Min ?? 0, true, out errorMessage))
			return false;
		return ValidateValueInRange(value.Max ?? 0, false, out errorMessage);
	}

	private bool ValidateSingleValue(IRangeValue value, out IDynamicLabel? errorMessage)
	{
		return ValidateValueInRange(value.Min ?? 0, true, out errorMessage);
	}

	private bool ValidateValueInRange(long value, bool isMinValue, out IDynamicLabel? errorMessage)
	{
		if (_minRange.HasValue && _maxRange.HasValue && (value < _minRange || value > _maxRange))
		{
			errorMessage = new LocaleAwareResource(CultureService, () => string.Format(
				Resources.DataModel_InvalidMeasurementRange, [
					isMinValue
						? Resources.DataModel_Min
						: Resources.DataModel_Max, GetFieldName(), FormatValue(_minRange!.Value),
					FormatValue(_maxRange!.Value)
				]));
			return false;
		}

		// A comparison against an unset limit is false, so with only a maximum of 100 a value of
		// 150 gets the max-only message.
		if (value < _minRange)
		{
			errorMessage = new LocaleAwareResource(CultureService, () => string.Format(
				Resources.DataModel_InvalidMeasurementMin, isMinValue
					? Resources.DataModel_Min
					: Resources.DataModel_Max, GetFieldName(), FormatValue(_minRange!.Value)));
			return false;
		}

		if (value > _maxRange)
		{
			errorMessage = new LocaleAwareResource(CultureService, () => string.Format(
				Resources.DataModel_InvalidMeasurementMax, isMinValue
					? Resources.DataModel_Min
					: Resources.DataModel_Max, GetFieldName(), FormatValue(_maxRange!.Value)));
			return false;
		}

		errorMessage = null;
		return true;
	}
	
	protected abstract string FormatValue(long value);
}
