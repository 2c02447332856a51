/*
 * Base for workflow actions gated by a condition the subclass supplies. The public CanExecute
 * evaluates that condition inside a form update and returns the captured result, while Execute
 * checks the same condition again within the edit's context and runs the action only if it still
 * holds, otherwise reporting false.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions;

/// <summary>
/// Base class for conditional workflow actions (that fire only when specified by an external condition)
/// </summary>
public abstract class BaseConditionalWorkflowAction : BaseWorkflowAction
{
    protected BaseConditionalWorkflowAction(WorkflowActionType actionType) : base(actionType)
    {
    }

    /// <inheritdoc />
    public override bool CanExecute()
    {
        var canExecute = false;
        Form.Update(context => canExecute = CanExecute(Form, context));

        return canExecute;
    }

    /// <inheritdoc />
    protected override bool Execute(IFormUpdateContext context)
    {
        var form = Form;
        // Checking again here catches form changes made between an earlier CanExecute call and
        // this edit.
        if (CanExecute(form, context))
        {
            Execute(form, context);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Whether the action can currently execute
    /// <param name="form">The form</param>
    /// <param name="context">The context</param>
    /// </summary>
    protected abstract bool CanExecute(IFormInternal form, IFormUpdateContext context);
}
