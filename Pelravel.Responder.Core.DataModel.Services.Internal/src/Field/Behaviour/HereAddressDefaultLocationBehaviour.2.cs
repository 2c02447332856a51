/*
 * Copies a calculated address into an address field only while the user has not taken it over. The
 * value is written when the field is still default and unedited, or when it still holds the exact
 * object this behaviour wrote last. SetFieldValueFromCalculation records each written value, and
 * CanSetValue compares against that record on the next calculation.
 */
#nullable enable

using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour
{
    public class HereAddressDefaultLocationBehaviour : CopyCalculationBehaviour
    {
        /// <summary>
        /// Last value passed to the base setter. It is null until the first write, so before then
        /// only the default-and-unedited case allows a write.
        /// </summary>
        private object? _latestValueFromCalculation = null;

        public HereAddressDefaultLocationBehaviour(ILogger<HereAddressDefaultLocationBehaviour> logger, CopyCalculatedValueSpec spec, IValueSourceFactory valueSourceFactory) : base(logger, spec, valueSourceFactory)
        {
        }

        protected override bool CanSetValue(object? value)
        {
            if (value != null && TargetField is IInternalPrimitiveField<AddressValue> primitiveField)
            {
                if (primitiveField.IsDefaultAndUnedited)
                {
                    return true;
                }

                // The field is typed object, so == compares references. Any other instance in the
                // field, even an equal AddressValue, blocks further copies.
                if (_latestValueFromCalculation != null && _latestValueFromCalculation == primitiveField.Value)
                {
                    return true;
                }
            }
            return false;
        }
        protected override void SetFieldValueFromCalculation(object? value, IFormUpdateContext context)
        {
            base.SetFieldValueFromCalculation(value, context);
            _latestValueFromCalculation = value;
        }
    }
}
