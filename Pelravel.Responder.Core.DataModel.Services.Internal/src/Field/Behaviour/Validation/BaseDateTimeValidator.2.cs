/*
 * Shared range check for date and time fields. Subclasses supply how to read the value, the raw
 * min and max specs, how to turn a spec into a value and how to compare two values. IsValidForType
 * converts both specs, compares the value with each and picks one error message. Bounds whose spec
 * is a zero duration get their own messages, which are checked before the ordinary min/max ones.
 */
#nullable enable

using System;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Internal.Json;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Core.DataModel.Services.Properties;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation
{
    public abstract class BaseDateTimeValidator<TField, TValue> : BaseFieldTypeValidator<TField> where TField : IInternalField
    {
        protected ITimeProvider TimeProvider { get; }

        protected abstract TValue GetValue(TField field);
        protected abstract string GetMinSpec();
        protected abstract string GetMaxSpec();
        protected abstract TValue Convert(string value);
        protected abstract string ToDisplayValue(TValue value);
        protected abstract int Compare(TValue value, TValue other);

        protected BaseDateTimeValidator(ICultureService cultureService, ITimeProvider timeProvider) : base(cultureService)
        {
            TimeProvider = timeProvider;
        }

        protected override bool IsValidForType(TField field, IFormUpdateContext context, out IDynamicLabel? errorMessage)
        {
            TValue value = GetValue(field);

            errorMessage = null;

            // For a value-type TValue this test is never true, so such values are always
            // range-checked.
            if (value == null)
            {
                return true;
            }

            string minRangeSpec = GetMinSpec();
            string maxRangeSpec = GetMaxSpec();

            var minForNowDisabledSpec = SpecParsingUtils.IsZeroDuration(minRangeSpec);
            var maxForNowDisabledSpec = SpecParsingUtils.IsZeroDuration(maxRangeSpec);

            TValue min = Convert(minRangeSpec);
            TValue max = Convert(maxRangeSpec);

            // Both comparisons are made before any null test, so Compare must accept a bound that
            // converted to null.
            int minComparison = Compare(value, min);
            int maxComparison = Compare(value, max);

            // When the min spec is a zero duration and the value sorts before the converted bound,
            // the MinNow message is used rather than the generic Min one.
            if (minForNowDisabledSpec && minComparison < 0)
            {
                errorMessage = new LocaleAwareResource(CultureService, () => Resources.DataModel_InvalidDateTime_MinNow);
                return false;
            }

            if (maxForNowDisabledSpec && maxComparison > 0)
            {
                errorMessage = new LocaleAwareResource(CultureService, () => Resources.DataModel_InvalidDateTime_MaxNow);
                return false;
            }

            // With both bounds present, a violation of either one reports both bounds together.
            // The single-bound messages below are therefore reached only when one side is null.
            if (min != null && max != null)
            {
                if (minComparison < 0 || maxComparison > 0)
                {
                    errorMessage = new LocaleAwareResource(CultureService, () => string.Format(Resources.DataModel_InvalidDateTime_MinMax, min, max));
                    return false;
                }
            }

            if (min != null && minComparison < 0)
            {
                errorMessage = new LocaleAwareResource(CultureService, () => string.Format(Resources.DataModel_InvalidDateTime_Min, min));
                return false;
            }

            if (max != null && maxComparison > 0)
            {
                errorMessage = new LocaleAwareResource(CultureService, () => string.Format(Resources.DataModel_InvalidDateTime_Max, max));
                return false;
            }

            return true;
        }
    }
}
