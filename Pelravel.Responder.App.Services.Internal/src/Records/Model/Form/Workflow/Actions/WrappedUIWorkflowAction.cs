/*
 * Adapts a state-aware form action into a form action by forwarding lifecycle calls to it.
 * Initialize, Activate and Deactivate reach the inner action only if it implements the matching
 * interface. OnStateEnter and OnStateLeave always reach it, after the base call. While the wrapper
 * is active, the inner action's StateChanged events are re-raised as the wrapper's own.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Records.Model.FormAction;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions;

public class WrappedUIWorkflowAction : BaseFormAction, IFormActionWrapper
{
    private readonly IInternalStateAwareFormAction _wrappedAction;

    public WrappedUIWorkflowAction(IInternalStateAwareFormAction wrappedAction)
    {
        _wrappedAction = wrappedAction;
    }

    public IFormAction WrappedAction => _wrappedAction;

    public override void Initialize(IFormInternal form, IFormUpdateContext context)
    {
        base.Initialize(form, context);
        (_wrappedAction as IInternalFormInitializeAware)?.Initialize(form, context);
    }

    override public void Activate(IFormUpdateContext context)
    {
        base.Activate(context);
        // The subscription is made on activate and removed on deactivate, so state forwarding is
        // limited to the active period.
        _wrappedAction.StateChanged += WorkflowActionOnStateChanged;
        (_wrappedAction as IInternalFormActiveAware)?.Activate(context);
    }

    override public void Deactivate(IFormUpdateContext context)
    {
        base.Deactivate(context);
        _wrappedAction.StateChanged -= WorkflowActionOnStateChanged;
        (_wrappedAction as IInternalFormActiveAware)?.Deactivate(context);
    }

    public override bool CanExecute()
    {
        // The wrapper itself never blocks execution.
        return true;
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

    override public void Dispose()
    {
        base.Dispose();
        // Unsubscribing here covers disposal without a prior Deactivate. The inner action is
        // disposed only if it implements IDisposable.
        _wrappedAction.StateChanged -= WorkflowActionOnStateChanged;
        (_wrappedAction as IDisposable)?.Dispose();
    }
}
