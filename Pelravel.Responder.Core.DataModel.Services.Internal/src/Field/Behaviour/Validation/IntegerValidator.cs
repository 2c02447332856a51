/*
 * Checks an integer field's value against the optional minimum and maximum in its type spec, and
 * an empty value always passes. The range check is public and static and takes the culture service
 * explicitly, so it can be called without an instance.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;
using Resources = Pelravel.Responder.Core.DataModel.Services.Properties.Resources;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class IntegerValidator : BaseFieldTypeValidator<IntegerField>
{
    private readonly IIntegerFieldTypeSpec _integerFieldTypeSpec;

    public IntegerValidator(
        ICultureService cultureService,
        IIntegerFieldTypeSpec integerFieldTypeSpec)
        : base(cultureService)
    {
        _integerFieldTypeSpec = integerFieldTypeSpec;
    }

    protected override bool IsValidForType(IntegerField field, IFormUpdateContext context, out IDynamicLabel errorMessage)
    {
        errorMessage = null;
        if (!field.Value.HasValue)
        {
            return true;
        }

        return ValidateValueInRange(CultureService, field.Value.Value, _integerFieldTypeSpec.MinValue, _integerFieldTypeSpec.MaxValue, out errorMessage);
    }

    /// <summary>
    /// The value is a double, so an int field value is widened before the comparison.
    /// </summary>
    public static bool ValidateValueInRange(ICultureService cultureService, double value, int? min, int? max, out IDynamicLabel errorMessage)
    {
        // Null bounds drop out because lifted comparisons with null are false. With both bounds
        // set, e.g. 1 to 10, a value of 0 gets the combined message. With only a minimum of 1, the
        // same value gets the minimum-only message below.
        if (min.HasValue && max.HasValue && (value < min || value > max))
        {
            errorMessage = new LocaleAwareResource(cultureService, () => string.Format(Resources.DataModel_InvalidInteger_MinMax, min, max));
            return false;
        }

        if (value < min)
        {
            errorMessage = new LocaleAwareResource(cultureService, () => string.Format(Resources.DataModel_InvalidInteger_Min, min));
            return false;
        }

        if (value > max)
        {
            errorMessage = new LocaleAwareResource(cultureService, () => string.Format(Resources.DataModel_InvalidInteger_Max, max));
            return false;
        }

        errorMessage = null;
        return true;
    }
}
