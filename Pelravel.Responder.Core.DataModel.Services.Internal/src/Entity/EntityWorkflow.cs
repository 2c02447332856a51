/*
 * Groups an optional entity search and an optional victim receipt workflow into one behaviour of a
 * composite field. Activation, deactivation and disposal are forwarded to whichever is present,
 * and each one's internal state change is raised again as this behaviour's own event. Activation
 * runs the base first, then the children, then hooks their events. Deactivation runs in reverse
 * order.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity
{
    public class EntityWorkflow : BaseBehaviour<IInternalCompositeField>, IInternalEntityWorkflow
    {
        private readonly IInternalEntitySearch _search;
        private readonly IInternalVictimReceiptWorkflow _victimReceiptWorkflow;

        public event InternalUpdateEvent<IFormUpdateContext> InternalStateChanged;

        /// <summary>
        /// Either part may be null. The matching property then returns null, and every forwarding
        /// call skips that part.
        /// </summary>
        public EntityWorkflow(IInternalEntitySearch search = null, IInternalVictimReceiptWorkflow victimReceiptWorkflow = null)
        {
            _search = search;
            _victimReceiptWorkflow = victimReceiptWorkflow;
        }

        public override void Activate(IInternalCompositeField field, IFormUpdateContext context)
        {
            base.Activate(field, context);
            _search?.Activate(field, context);
            _victimReceiptWorkflow?.Activate(field, context);
            // Hooking happens after the children are activated, so state changes fired during
            // their own activation are not forwarded.
            HookStateChanged();
        }

        public override void Deactivate()
        {
            // Unhooking comes first, so changes raised while the children deactivate are not
            // re-raised.
            UnhookStateChanged();
            _search?.Deactivate();
            _victimReceiptWorkflow?.Deactivate();
            base.Deactivate();
        }

        public IEntitySearch Search => _search;

        public IVictimReceiptWorkflow VictimReceipt => _victimReceiptWorkflow;

        public IInternalEntitySearch InternalEntitySearch => _search;

        private void HookStateChanged()
        {
            if (_search != null)
            {
                _search.InternalStateChanged += FireStateChanged;
            }
            if (_victimReceiptWorkflow != null)
            {
                _victimReceiptWorkflow.InternalStateChanged += FireStateChanged;
            }
        }

        private void UnhookStateChanged()
        {
            if (_search != null)
            {
                _search.InternalStateChanged -= FireStateChanged;
            }
            if (_victimReceiptWorkflow != null)
            {
                _victimReceiptWorkflow.InternalStateChanged -= FireStateChanged;
            }
        }

        private void FireStateChanged(IFormUpdateContext context)
        {
            // Re-fires in the same update context, so listeners see the change within the update
            // that caused it.
            context.FireEvent(InternalStateChanged);
        }

        public override void Dispose()
        {
            base.Dispose();
            // The base is disposed before the children. Unsubscribing from the field is left to
            // each child's own Dispose.
            _search?.Dispose();
            _victimReceiptWorkflow?.Dispose();
        }
    }
}
