/*
 * Wraps a state-aware action. It forwards initialization, activation, state enter/leave and
 * disposal to the wrapped action after running its own base logic, and re-raises the wrapped
 * action's StateChanged as its own. Callers see the wrapped action only as an IFormAction through
 * WrappedAction.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions
{
    public class BaseWrappingFormAction : BaseFormAction, IFormActionWrapper
    {
        private readonly IInternalStateAwareFormAction _wrappedAction;
        public BaseWrappingFormAction(IInternalStateAwareFormAction wrappedAction)
        {
            _wrappedAction = wrappedAction;
        }

        public IFormAction WrappedAction => _wrappedAction;

        public override void Initialize(IFormInternal form, IFormUpdateContext context)
        {
            base.Initialize(form, context);
            _wrappedAction?.Initialize(form, context);
        }

        public override void Activate(IFormUpdateContext context)
        {
            base.Activate(context);
            // The handler is attached only while active, so changes in the wrapped action surface
            // only between Activate and Deactivate.
            _wrappedAction.StateChanged += WorkflowActionOnStateChanged;
            _wrappedAction?.Activate(context);

        }

        public override void Deactivate(IFormUpdateContext context)
        {
            base.Deactivate(context);
            _wrappedAction.StateChanged -= WorkflowActionOnStateChanged;
            _wrappedAction?.Deactivate(context);
        }

        public override void OnStateEnter(IFormUpdateContext context)
        {
            base.OnStateEnter(context);
            _wrappedAction.OnStateEnter(context);
        }

        public override void OnStateLeave(IFormUpdateContext context)
        {
            base.OnStateLeave(context);
            _wrappedAction.OnStateLeave(context);
        }

        private void WorkflowActionOnStateChanged(object sender, EventArgs e)
        {
            RaiseStateChanged();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Dispose detaches the handler again, so the wrapper is released from the wrapped
            // action's event even if Deactivate never ran.
            _wrappedAction.StateChanged -= WorkflowActionOnStateChanged;
            _wrappedAction?.Dispose();
        }
    }
}
