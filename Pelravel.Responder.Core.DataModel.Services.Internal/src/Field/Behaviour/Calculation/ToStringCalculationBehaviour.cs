/*
 * Sets the target field to a formatted string of another value. Activation resolves the spec's
 * path or expression into a value source. Each calculation formats that source's current value
 * with the spec's format and writes the result to the target.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation
{
    public class ToStringCalculationBehaviour : PrimitiveCalculationBehaviour
    {
        private readonly ToStringCalculatedValueSpec _calculationSpec;

        /// <summary>
        /// Assigned in ActivateParameters. Calculate dereferences it, so calculation must only run
        /// after activation.
        /// </summary>
        private IValueSource _valueSource;

        public ToStringCalculationBehaviour(
            ILogger<ToStringCalculationBehaviour> logger, 
            ToStringCalculatedValueSpec calculationSpec, 
            IValueSourceFactory valueSourceFactory) : base(logger, calculationSpec, valueSourceFactory)
        {
            _calculationSpec = calculationSpec;
        }

        protected override void ActivateParameters()
        {
            base.ActivateParameters();
            _valueSource = ActivatePathOrExpressionParameter(_calculationSpec);
        }

        protected override void Calculate(IFormUpdateContext context)
        {
            // The source is read at calculation time, so the text reflects its current value, not
            // the value it had at activation.
            SetTargetFieldValue(_valueSource.ToFormattedString(_calculationSpec.Format), context);
        }
    }
}
