/*
 * Form action that decorates another action: it can execute only when both its own check and the
 * wrapped action's check pass, forwards initialization, activation, state entry and leave, and
 * disposal to the wrapped action, and re-raises the wrapped action's StateChanged as its own.
 * Initialize, Activate and Deactivate reach the wrapped action only when it implements the
 * matching interface.
 */
using System;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions;

public class BaseWrappingFormAction : BaseFormAction, IFormActionWrapper
{
    private readonly IInternalStateAwareFormAction _wrappedAction;

    public BaseWrappingFormAction(IInternalStateAwareFormAction wrappedAction)
    {
        _wrappedAction = wrappedAction;
    }

    /// <inheritdoc />
    public IFormAction WrappedAction => _wrappedAction;

    /// <inheritdoc />
    public override bool CanExecute()
    {
        return base.CanExecute() && _wrappedAction.CanExecute();
    }

    /// <inheritdoc />
    public override void Initialize(IFormInternal form, IFormUpdateContext context)
    {
        base.Initialize(form, context);
        (_wrappedAction as IInternalFormInitializeAware)?.Initialize(form, context);
    }

    /// <inheritdoc />
    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);
        // The subscription lasts from Activate to Deactivate, so the wrapped action's state
        // changes are relayed only while active; Dispose also unsubscribes in case Deactivate was
        // never called.
        _wrappedAction.StateChanged += WorkflowActionOnStateChanged;
        (_wrappedAction as IInternalFormActiveAware)?.Activate(context);
    }

    /// <inheritdoc />
    public override void Deactivate(IFormUpdateContext context)
    {
        base.Deactivate(context);
        _wrappedAction.StateChanged -= WorkflowActionOnStateChanged;
        (_wrappedAction as IInternalFormActiveAware)?.Deactivate(context);
    }

    /// <inheritdoc />
    public override void OnStateEnter(IFormUpdateContext context)
    {
        base.OnStateEnter(context);
        // The base call runs first, so this wrapper's own post-update StateChanged is queued
        // before the wrapped action handles the state entry.
        _wrappedAction.OnStateEnter(context);
    }

    /// <inheritdoc />
    public override void OnStateLeave(IFormUpdateContext context)
    {
        base.OnStateLeave(context);
        _wrappedAction.OnStateLeave(context);
    }

    private void WorkflowActionOnStateChanged(object? sender, EventArgs e)
    {
        // Relayed immediately with this wrapper as sender rather than deferred until after the
        // update.
        RaiseStateChanged();
    }

    /// <inheritdoc />
    public override void Dispose()
    {
        base.Dispose();
        _wrappedAction.StateChanged -= WorkflowActionOnStateChanged;
        (_wrappedAction as IDisposable)?.Dispose();
    }
}
