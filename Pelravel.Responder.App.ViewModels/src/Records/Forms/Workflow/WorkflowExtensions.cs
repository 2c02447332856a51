/*
 * Turns workflow actions and completeness stages into user-facing text from the app's resources.
 * An action's label is the server-configured label when the action carries a non-blank one.
 * Otherwise it is a fixed resource text chosen by the action type.
 */
using System;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Workflow;

public static class WorkflowExtensions
{
    public static string GenerateLabel(this IWorkflowAction action)
    {
        string customLabel = action.GetCustomWorkflowLabel();
        // A whitespace-only server label counts as absent and falls back to the default for the
        // action type.
        if (!string.IsNullOrWhiteSpace(customLabel))
            return customLabel;
        
        return action.ActionType.GenerateDefaultLabel();
    }

    /// <summary>
    /// Actions that are not IServerConfiguredWorkflowAction yield null here, which GenerateLabel
    /// treats as having no custom label.
    /// </summary>
    public static string GetCustomWorkflowLabel(this IWorkflowAction workflowAction) =>
        (workflowAction as IServerConfiguredWorkflowAction)?.ServerLabel;

    /// <summary>
    /// Any action type outside the eight listed throws ArgumentOutOfRangeException, so a new enum
    /// value needs its own case here.
    /// </summary>
    public static string GenerateDefaultLabel(this WorkflowActionType actionType)
    {
        return actionType switch
        {
            WorkflowActionType.Cancel => Resources.Records_WorkflowCancel,
            WorkflowActionType.Restore => Resources.Records_WorkflowRestore,
            WorkflowActionType.Recall => Resources.Records_WorkflowRecall,
            WorkflowActionType.Complete => Resources.Records_WorkflowComplete,
            WorkflowActionType.Issue => Resources.Records_WorkflowIssue,
            WorkflowActionType.Share => Resources.Records_WorkflowShare,
            WorkflowActionType.Reprint => Resources.Records_WorkflowReprint,
            WorkflowActionType.Submit => Resources.Records_WorkflowSubmit,
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    /// <summary>
    /// All shares Submit's message; unlisted stages return null instead of throwing, so
    /// callers must handle a null message.
    /// </summary>
    public static string GenerateRequiredMessage(this CompletenessStage completenessStage)
    {
        return completenessStage switch
        {
            CompletenessStage.Issue => Resources.Records_BlockIssueTxt,
            CompletenessStage.Submit => Resources.Records_BlockSubmitRequiredTxt,
            CompletenessStage.Complete => Resources.Records_BlockCompleteTxt,
            CompletenessStage.All => Resources.Records_BlockSubmitRequiredTxt,
            _ => null
        };
    }
}
