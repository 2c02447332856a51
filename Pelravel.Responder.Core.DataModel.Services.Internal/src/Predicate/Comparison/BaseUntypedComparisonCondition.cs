/*
 * Holds a comparison's two value sources in untyped form so a condition can react when either
 * changes, whatever the value type. Activation hooks both sources to the inherited OnSourceChanged
 * handler, and Deactivate removes those same two subscriptions.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate.Comparison
{
    public abstract class BaseUntypedComparisonCondition : BaseCondition
    {
        private readonly IValueSource _source1;
        private readonly IValueSource _source2;

        public BaseUntypedComparisonCondition(IValueSource source1, IValueSource source2)
        {
            _source1 = source1;
            _source2 = source2;
        }

        protected override void ActivateInternal()
        {
            _source1.InternalValueChanged += OnSourceChanged;
            _source2.InternalValueChanged += OnSourceChanged;
        }

        /// <summary>
        /// Removes exactly the handlers added in ActivateInternal, so a deactivated condition stops
        /// reacting to either source.
        /// </summary>
        public override void Deactivate()
        {
            _source1.InternalValueChanged -= OnSourceChanged;
            _source2.InternalValueChanged -= OnSourceChanged;
        }
    }
}
