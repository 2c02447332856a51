/*
 * Checks age field values, treating an absent value as valid and applying range rules when the
 * value is a range. IsValidForType casts the field value and hands it to Validate, which branches
 * into the single-age check or the range check. Each failure returns false together with a
 * culture-aware error label built from resources.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.Core.DataModel.Services.Properties;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class AgeValidator : BaseFieldTypeValidator<IInternalAgeField>
{
    public AgeValidator(ICultureService cultureService,  IAgeFieldTypeSpec spec) 
        : base(cultureService)
    {
    }

    protected override bool IsValidForType(IInternalAgeField field, IFormUpdateContext context,
        [NotNullWhen(false)] out IDynamicLabel? errorMessage)
    {
        // A value that is null or is not an AgeRangeValue becomes null here, and so it passes
        // validation.
        var value = field.Value as AgeRangeValue;
        
        return Validate(value, out errorMessage);
    }

    private bool Validate(AgeRangeValue? value, [NotNullWhen(false)] out IDynamicLabel? errorMessage)
    {
        if (value is null)
        {
            errorMessage = null;
            return true;
        }
        
        if (value.IsRange == false)
        {
            return IsValidSingleAge(value, out errorMessage);
        }

        return IsValidAgeRange(value, out errorMessage);
    }

    private bool IsValidAgeRange(AgeRangeValue value, [NotNullWhen(false)] out IDynamicLabel? errorMessage)
    {
        // Both ends must be numeric ages; if either end has another age type, the range is
        // rejected before any comparison.
        if (value.MinValue.AgeType != AgeType.Numeric || value.MaxValue.AgeType != AgeType.Numeric)
        {
            errorMessage = new LocaleAwareResource(CultureService, () => Resources.DataModel_InvalidAge_IBR_RangeNumber);
            return false;
        }

        // Equal ends count as inverted: Min 30 with Max 30 fails, as does 40 to 20, while 20 to 40
        // passes.
        if (value.Min >= value.Max)
        {
            errorMessage = new LocaleAwareResource(CultureService, () => Resources.DataModel_InvalidRange_RangeInverted);
            return false;
        }

        errorMessage = null;
        return true;
    }

    private bool IsValidSingleAge(AgeRangeValue value, [NotNullWhen(false)] out IDynamicLabel? errorMessage)
    {
        errorMessage = null;
        return true;
    }
}
