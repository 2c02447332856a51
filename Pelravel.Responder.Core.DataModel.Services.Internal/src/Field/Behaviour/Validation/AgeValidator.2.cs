/*
 * Validates an age field whose value is an AgeRangeValue. A missing value, or one that is not an
 * AgeRangeValue, passes. A range is checked first for order and then for numeric bounds, and a
 * single age always passes. Failures return a localized message built through LocaleAwareResource.
 */
#nullable enable

using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Core.DataModel.Services.Properties;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation
{
    public class AgeValidator : BaseFieldTypeValidator<IInternalAgeField>
    {
        public AgeValidator(ICultureService cultureService, Configuration.Models.Shared.FieldTypes.IAgeFieldTypeSpec spec) : base(cultureService)
        {
        }

        protected override bool IsValidForType(IInternalAgeField field, IFormUpdateContext context, out IDynamicLabel? errorMessage)
        {
            return Validate(field.Value as AgeRangeValue, out errorMessage);
        }

        private bool Validate(AgeRangeValue? value, out IDynamicLabel? errorMessage)
        {
            if (value == null)
            {
                errorMessage = null;
                return true;
            }

            if (value.IsRange)
            {
                return IsValidAgeRange(value, out errorMessage);
            }
            else
            {
                return IsValidSingleAge(value, out errorMessage);
            }
        }

        private bool IsValidAgeRange(AgeRangeValue value, out IDynamicLabel? errorMessage)
        {
            var min = value.Min;
            var max = value.Max;

            // Equal bounds also fail: Min 30 with Max 30 counts as inverted, as does Min 40 with
            // Max 20. The null checks keep a range with one open end from reaching this error.
            if (min >= max && min != null && max != null)
            {
                errorMessage = new LocaleAwareResource(CultureService, () => Resources.DataModel_InvalidRange_RangeInverted);
                return false;
            }

            // This runs only after the order check, so an inverted range reports the inversion
            // message even when a bound is also not numeric.
            if (value.MinValue.AgeType != AgeType.Numeric || value.MaxValue.AgeType != AgeType.Numeric)
            {
                errorMessage = new LocaleAwareResource(CultureService, () => Resources.DataModel_InvalidAge_IBR_RangeNumber);
                return false;
            }

            errorMessage = null;
            return true;
        }

        /// <summary>
        /// Any single age passes.
        /// </summary>
        private bool IsValidSingleAge(AgeRangeValue value, out IDynamicLabel? errorMessage)
        {
            errorMessage = null;
            return true;
        }
    }
}
