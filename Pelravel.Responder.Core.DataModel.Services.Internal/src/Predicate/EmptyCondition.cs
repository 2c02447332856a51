/*
 * True while the field is not populated. The value is refreshed whenever the field reports a
 * change in its complete status, and PopulatedCondition inverts it while reusing the same
 * subscription.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public class EmptyCondition : BaseCondition
    {
        private readonly IInternalField _field;

        public EmptyCondition(IInternalField field)
        {
            _field = field;
        }

        protected override bool Evaluate()
        {
            return !_field.IsPopulated;
        }

        protected override void ActivateInternal()
        {
            // Listens to complete-status changes rather than value changes, so re-evaluation
            // follows the field's IsPopulated state.
            _field.InternalCompleteStatusChanged += OnSourceChanged;
        }

        public override void Deactivate()
        {
            _field.InternalCompleteStatusChanged -= OnSourceChanged;
        }
    }
}
