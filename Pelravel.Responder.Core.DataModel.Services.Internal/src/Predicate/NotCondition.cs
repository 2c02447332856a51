/*
 * Negates another condition and owns its lifecycle. Activating this condition subscribes to the
 * inner one and activates it; deactivating reverses both.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public class NotCondition : BaseCondition
    {
        private readonly ICondition _condition;

        public NotCondition(ICondition condition)
        {
            _condition = condition;
        }

        protected override bool Evaluate()
        {
            return !_condition.Value;
        }

        protected override void ActivateInternal()
        {
            _condition.ValueChanged += OnSourceChanged;
            // The handler is attached first, so a change raised while the inner condition
            // activates reaches this condition.
            _condition.Activate();
        }

        public override void Deactivate()
        {
            _condition.ValueChanged -= OnSourceChanged;
            _condition.Deactivate();
        }
    }
}
