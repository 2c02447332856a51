/*
 * Workflow action whose ability to execute depends on the form's blocked stages. Its state is
 * refreshed whenever the form's completeness status changes while its workflow state is entered.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;

public class CompletedFormWorkflowAction : WorkflowAction
{
    /// <summary>
    /// Without a stage, any block on the form disables the action.
    /// </summary>
    public CompletedFormWorkflowAction(WorkflowActionType actionType, Action<IFormInternal> executeAction)
        : base(actionType, executeAction, form => !form.IsBlocked)
    {
    }

    /// <summary>
    /// With a stage, only a block at that stage disables it; for example, a form blocked only at
    /// some other stage can still execute.
    /// </summary>
    public CompletedFormWorkflowAction(
        WorkflowActionType actionType,
        Action<IFormInternal> executeAction,
        CompletenessStage completenessStage
    ) : base(actionType, executeAction, form => !form.BlockedStages.HasFlag(completenessStage))
    {
    }

    public override void OnStateEnter(IFormUpdateContext context)
    {
        base.OnStateEnter(context);

        // The handler is attached on entering the state and removed on leaving it, so refreshes
        // happen only while the state is current.
        Form.CompleteStatusChanged += FormOnCompleteStatusChanged;
    }

    public override void OnStateLeave(IFormUpdateContext context)
    {
        base.OnStateLeave(context);

        Form.CompleteStatusChanged -= FormOnCompleteStatusChanged;
    }

    private void FormOnCompleteStatusChanged(object sender, EventArgs e)
    {
        RaiseStateChanged();
    }
}
