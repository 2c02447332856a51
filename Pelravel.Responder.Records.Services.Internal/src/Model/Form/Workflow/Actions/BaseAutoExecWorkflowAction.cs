/*
 * Base for workflow actions that run without user input, holding an action delegate and a
 * condition delegate. The form is stored by Initialize, and Execute and CanExecute pass it to both
 * delegates. The lifecycle methods are empty hooks for subclasses, so Initialize must run before
 * anything reads Form.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;

public abstract class BaseAutoExecWorkflowAction : IInternalAutoExecuteWorkflowAction
{
    private readonly Action<IFormUpdateContext, IFormInternal> _executeAction;
    private readonly Func<IFormUpdateContext, IFormInternal, bool> _canExeFunc;

    /// <summary>
    /// Null until Initialize runs, so Form and both delegate calls see null before that.
    /// </summary>
    private IFormInternal _form;

    /// <summary>
    /// Passes a null action, so Execute does nothing unless a subclass overrides it; the condition
    /// still defaults to always true.
    /// </summary>
    protected BaseAutoExecWorkflowAction() : this(null)
    {
    }

    protected BaseAutoExecWorkflowAction(Action<IFormUpdateContext, IFormInternal> executeAction) :
        this(executeAction, (_, _) => true)
    {
    }

    protected BaseAutoExecWorkflowAction(Action<IFormUpdateContext, IFormInternal> executeAction,
        Func<IFormUpdateContext, IFormInternal, bool> canExeFunc)
    {
        this._executeAction = executeAction;
        this._canExeFunc = canExeFunc;
    }

    public IFormInternal Form => _form;

    public virtual void Initialize(IFormInternal form, IFormUpdateContext context)
    {
        _form = form;
    }

    public virtual void Activate(IFormUpdateContext context)
    {
    }

    public virtual void Deactivate(IFormUpdateContext context)
    {
    }

    public virtual void OnStateEnter(IFormUpdateContext context)
    {
    }

    public virtual void OnStateLeave(IFormUpdateContext context)
    {
    }

    protected virtual void Execute(IFormUpdateContext context)
    {
        // A null condition counts as allowed; a false result skips the action without any signal
        // to the caller.
        if (_canExeFunc != null && !_canExeFunc.Invoke(context, Form))
        {
            return;
        }

        // A null action makes the call a no-op even when the condition passes.
        _executeAction?.Invoke(context, Form);
    }

    protected bool CanExecute(IFormUpdateContext context)
    {
        return _canExeFunc.Invoke(context, Form);
    }

    public virtual void Dispose()
    {
    }
}
