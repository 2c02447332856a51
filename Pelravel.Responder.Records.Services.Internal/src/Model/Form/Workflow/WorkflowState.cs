/*
 * Holds the actions that belong to one client form state and forwards lifecycle calls to them.
 * Form actions and auto-execute actions are kept in two lists. Initialize, OnStateEnter,
 * OnStateLeave, Activate, Deactivate and Dispose each walk the form actions first, then the auto
 * actions. The form is stored at Initialize, and its Lock guards snapshot reads of the form
 * actions.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;

// ReSharper disable FormalParameterTypeCanBeEnumerable

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow;

public class WorkflowState : IInternalWorkflowState
{
    /// <summary>
    /// Internal so the factory can append actions while building; each entry must also implement
    /// the initialize, state-aware and active-aware interfaces that the casts below expect.
    /// </summary>
    internal readonly List<IInternalStateAwareFormAction> _formActions;

    internal readonly List<IInternalAutoExecuteWorkflowAction> _autoActions;

    private IFormInternal _form;

    public WorkflowState(ClientFormState state, bool isReadOnly = false)
    {
        IsReadOnly = isReadOnly;
        State = state;
        _formActions = new List<IInternalStateAwareFormAction>();
        _autoActions = new List<IInternalAutoExecuteWorkflowAction>();
    }

    /// <summary>
    /// Falls back to this instance until Initialize supplies a form.
    /// </summary>
    public object Lock => _form?.Lock ?? this;

    /// <summary>
    /// Unknown is always read-only and starts with no actions.
    /// </summary>
    public static WorkflowState UnknownState()
    {
        return new WorkflowState(ClientFormState.Unknown, true);
    }

    public ClientFormState State { get; }

    public bool IsReadOnly { get; }

    public IReadOnlyCollection<IFormAction> FormActions
    {
        get
        {
            lock (Lock)
            {
                // Returns a copy made under the lock, so callers can enumerate it while the list
                // changes.
                return _formActions.ToList();
            }
        }
    }

    public virtual void Initialize(IFormInternal form, IFormUpdateContext context)
    {
        _form = form;
        // The as-cast with ! is unchecked: an action that lacks IInternalFormInitializeAware
        // yields null and the call throws NullReferenceException.
        _formActions
            .ForEach(x =>
                (x as IInternalFormInitializeAware)!.Initialize(form, context));

        _autoActions
            .ForEach(x =>
                x.Initialize(form, context));
    }

    public virtual void OnStateEnter(IFormUpdateContext updateContext)
    {
        // Form actions are notified before auto actions; BaseFormAction queues StateChanged here,
        // and AutoExecuteWorkflowAction subscribes to form edits.
        _formActions.ForEach(x =>
            (x as IInternalWorkflowStateAware)!.OnStateEnter(updateContext));

        _autoActions.ForEach(x =>
            x.OnStateEnter(updateContext));
    }

    public virtual void OnStateLeave(IFormUpdateContext updateContext)
    {
        // Leaving lets AutoExecuteWorkflowAction unhook its edit handler, so it cannot fire in
        // another state.
        _formActions.ForEach(x =>
            (x as IInternalWorkflowStateAware)!.OnStateLeave(updateContext));

        _autoActions.ForEach(x =>
            x.OnStateLeave(updateContext));
    }

    public void Activate(IFormUpdateContext context)
    {
        _formActions.ForEach(x =>
            (x as IInternalFormActiveAware)!.Activate(context));

        _autoActions.ForEach(x =>
            x.Activate(context));
    }

    public void Deactivate(IFormUpdateContext context)
    {
        _formActions.ForEach(x =>
            (x as IInternalFormActiveAware)!.Deactivate(context));

        _autoActions.ForEach(x =>
            x.Deactivate(context));
    }

    public override string ToString()
    {
        return State.ToString();
    }

    public virtual void Dispose()
    {
        // Disposes every action in both lists, form actions first; the lists are not cleared
        // afterwards.
        _formActions.ForEach(x => x.Dispose());
        _autoActions.ForEach(x => x.Dispose());
    }
}
