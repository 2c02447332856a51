/*
 * Workflow action built from two delegates: one decides from the form whether the action can
 * execute, and the other performs the execution on that form.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;

public class WorkflowAction : BaseWorkflowAction
{
    private readonly Func<IFormInternal, bool> _canExeFunc;
    private readonly Action<IFormInternal> _executeAction;

    public WorkflowAction(
        WorkflowActionType actionType, Action<IFormInternal> executeAction, Func<IFormInternal, bool> canExeFunc
    ) : base(actionType)
    {
        _executeAction = executeAction;
        _canExeFunc = canExeFunc;
    }

    /// <summary>
    /// The predicate receives the current form each time the check is made.
    /// </summary>
    protected override bool CanExecute(IFormUpdateContext context) => _canExeFunc(this.Form);

    /// <summary>
    /// A null execute delegate turns execution into a no-op.
    /// </summary>
    protected override void Execute(IFormUpdateContext context) => _executeAction?.Invoke(this.Form);
}
