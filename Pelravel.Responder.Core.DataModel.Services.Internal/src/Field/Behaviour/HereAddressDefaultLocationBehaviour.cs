/*
 * Copies a calculated address into an address field only while the user has not taken the field
 * over. It extends the copy-calculation behaviour by vetoing writes in CanSetValue and recording
 * each value it writes. A later calculation may therefore replace its own earlier result, but
 * never a value the user entered.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.DataModel.Services.Base;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour;

public class HereAddressDefaultLocationBehaviour : CopyCalculationBehaviour
{
    /// <summary>
    /// The last value this behaviour wrote; it stays null until the first write.
    /// </summary>
    private object _latestValueFromCalculation;

    public HereAddressDefaultLocationBehaviour(
        ILogger<HereAddressDefaultLocationBehaviour> logger,
        CopyCalculatedValueSpec spec,
        IValueSourceFactory valueSourceFactory): base(logger, spec, valueSourceFactory)
    {
    }

    protected override bool CanSetValue(object value)
    {
        if (value != null)
        {
            // Only allow calculations to set HERE values - it can't overwrite a user entered value
            if (TargetField is IInternalPrimitiveField<AddressValue> field)
            {
                if (field.IsDefaultAndUnedited)
                {
                    return true;
                }
                else if (_latestValueFromCalculation != null &&
                         _latestValueFromCalculation == field.Value)
                {
                    // New calculation equals the value previously set by the calculation
                    return true;
                }
            }
        }

        return false;
    }

    protected override void SetFieldValueFromCalculation(object value, IFormUpdateContext context)
    {
        base.SetFieldValueFromCalculation(value, context);

        _latestValueFromCalculation = value;
    }
}
