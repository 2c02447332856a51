/*
 * Checks a date or time field value against optional earliest and latest limits. Subclasses supply
 * the value, the limit specs, the conversion of a spec to a value and the comparison.
 * IsValidForType reads the value, converts both specs and compares the value once against each
 * limit. It then picks a localised message: the 'now' messages first, then the combined min-max
 * message, then the one-sided ones.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Internal.Json;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public abstract class BaseDateTimeValidator<TField, TValue> : BaseFieldTypeValidator<TField>
  where TField : IInternalField
{
	protected ITimeProvider TimeProvider { get; }

	protected BaseDateTimeValidator(ICultureService cultureService, ITimeProvider timeProvider) : base(cultureService)
	{
		TimeProvider = timeProvider;
	}

	protected abstract TValue? GetValue(TField field);

	protected abstract string? GetMinSpec();

	protected abstract string? GetMaxSpec();
	
	protected abstract TValue? Convert(string? value);

	protected override bool IsValidForType(TField field, IFormUpdateContext context, out IDynamicLabel? errorMessage)
	{
		var value = GetValue(field);

		errorMessage = null;
		// An empty field has nothing to check and always passes.
		if (value == null)
			return true;
		var minSpec = GetMinSpec();
		var maxSpec = GetMaxSpec();
		
		// These flags only choose the wording: a spec that SpecParsingUtils treats as a zero
		// duration gets the 'now' message instead of one naming the limit.
		var minNow = SpecParsingUtils.IsZeroDuration(minSpec);
		var maxNow = SpecParsingUtils.IsZeroDuration(maxSpec);
		
		var min = Convert(minSpec);
		var max = Convert(maxSpec);
		
		// A negative result means the value lies before the limit and a positive one means it lies
		// after it, so a value equal to either limit passes.
		var minCheck = Compare(value, min);
		var maxCheck = Compare(value, max);
		
		if (minNow && minCheck < 0)
		{
			errorMessage = new LocaleAwareResource(CultureService,
				() => Resources.DataModel_InvalidDateTime_MinNow);
			return false;
		}
		if (maxNow && maxCheck > 0)
		{
			errorMessage = new LocaleAwareResource(CultureService,
				() => Resources.DataModel_InvalidDateTime_MaxNow);
			return false;
		}
		// When both limits exist, one message naming both is reported whichever side failed, so
		// the one-sided checks below can only fail when just one limit is set.
		if (min != null && max != null)
		{
			if (minCheck < 0 || maxCheck > 0)
			{
				errorMessage = new LocaleAwareResource(CultureService,
					() => string.Format(Resources.DataModel_InvalidDateTime_MinMax, min, max));
				return false;
			}
			
		}
		if (min != null)
		{
			if (minCheck < 0)
			{
				errorMessage = new LocaleAwareResource(CultureService,
					() => string.Format(Resources.DataModel_InvalidDateTime_Min, min));
				return false;
			}
		}
		if (max != null)
		{
			if (maxCheck > 0)
			{
				errorMessage = new LocaleAwareResource(CultureService,
					() => string.Format(Resources.DataModel_InvalidDateTime_Max, max));
				return false;
			}
		}
		return true;
	}

	protected abstract string ToDisplayValue(TValue value);

	protected abstract int Compare(TValue value, TValue other);
}
