/*
 * Adds an action type and a public Execute that opens a form edit, runs the subclass check, and
 * runs the subclass action only if the check passes.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;

public abstract class BaseWorkflowAction : BaseFormAction, IWorkflowAction
{
    protected BaseWorkflowAction(WorkflowActionType actionType)
    {
        ActionType = actionType;
    }

    public WorkflowActionType ActionType { get; }

    protected abstract void Execute(IFormUpdateContext context);

    /// <summary>
    /// Returns true only when the check passed inside the edit; a failed check returns false and
    /// Execute(context) is not called.
    /// </summary>
    public bool Execute()
    {
        bool executed = false;
        Form.Edit(context =>
        {
            if (CanExecute(context))
            {
                executed = true;
                Execute(context);
            }
        });

        return executed;
    }
}
