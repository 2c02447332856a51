/*
 * Checks a real-number field against the optional inclusive and exclusive bounds in its type spec
 * and returns the first rule that is broken. An empty value always passes. When both inclusive
 * bounds are set, one range message is used instead of separate min or max messages.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class RealValidator : BaseFieldTypeValidator<RealField>
{
    private readonly IRealFieldTypeSpec _typeSpec;

    public RealValidator(
        ICultureService cultureService,
        IRealFieldTypeSpec typeSpec
    )
        : base(cultureService)
    {
        _typeSpec = typeSpec;
    }

    protected override bool IsValidForType(
        RealField field,
        IFormUpdateContext context,
        out IDynamicLabel errorMessage
    )
    {
        errorMessage = null;
        // The type pattern also fails for null, so an empty field passes.
        if (field.Value is not double value)
        {
            return true;
        }

        // The bounds are copied into locals that the message lambdas below capture.
        var inclusiveMin = _typeSpec.MinValue;
        var inclusiveMax = _typeSpec.MaxValue;
        var exclusiveMin = _typeSpec.ExclusiveMinValue;
        var exclusiveMax = _typeSpec.ExclusiveMaxValue;

        // With an inclusive min of 0 and max of 10, a value of 12 gets the combined range message.
        // The next two checks therefore only fire when just one inclusive bound is configured.
        if (
            inclusiveMin is not null
            && inclusiveMax is not null
            && (value < inclusiveMin || value > inclusiveMax)
        )
        {
            errorMessage = new LocaleAwareResource(
                CultureService,
                () => string.Format(
                    Resources.DataModel_InvalidReal_InclusiveMinMax,
                    inclusiveMin,
                    inclusiveMax
                )
            );

            return false;
        }

        if (inclusiveMin is not null && value < inclusiveMin)
        {
            errorMessage = new LocaleAwareResource(
                CultureService,
                () => string.Format(Resources.DataModel_InvalidReal_InclusiveMin, inclusiveMin)
            );

            return false;
        }

        if (inclusiveMax is not null && value > inclusiveMax)
        {
            errorMessage = new LocaleAwareResource(
                CultureService,
                () => string.Format(Resources.DataModel_InvalidReal_InclusiveMax, inclusiveMax)
            );

            return false;
        }

        // Exclusive checks run after the inclusive ones, so a value breaking both kinds reports
        // the inclusive message. With an exclusive min of 0, the value 0 fails and 0.1 passes.
        if (exclusiveMin is not null && value <= exclusiveMin)
        {
            errorMessage = new LocaleAwareResource(
                CultureService,
                () => string.Format(Resources.DataModel_InvalidReal_ExclusiveMin, exclusiveMin)
            );

            return false;
        }

        // The bound value itself fails here. With an exclusive max of 100, 100 fails and 99.9
        // passes.
        if (exclusiveMax is not null && value >= exclusiveMax)
        {
            errorMessage = new LocaleAwareResource(
                CultureService,
                () => string.Format(Resources.DataModel_InvalidReal_ExclusiveMax, exclusiveMax)
            );

            return false;
        }


        return true;
    }
}
