/*
 * Maps workflow action types, and form actions that stand for them, to localized labels and to
 * required and incomplete messages, and runs workflow actions. The interface overloads narrow a
 * form action by pattern matching and hand off to the WorkflowActionType overloads, which hold the
 * resource lookups. Unlisted types throw for labels but produce an error text for messages, and
 * form actions that match no arm yield null.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Forms.Workflow;

public static class WorkflowExtensions
{
    /// <summary>
    /// The label depends only on the action type, so two actions with the same type share a label.
    /// </summary>
    public static string GenerateLabel(this IWorkflowAction action)
    {
        return action.ActionType.GenerateLabel();
    }

    /// <summary>
    /// The as-cast makes any action that is not an IWorkflowAction return null. Wrappers are not
    /// unwrapped here, unlike in the message methods.
    /// </summary>
    public static string GenerateLabel(this IFormAction action)
    {
        return (action as IWorkflowAction)?.GenerateLabel();
    }

    /// <summary>
    /// Cancel and Cancel_OCFO share one label, and any value not listed throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string GenerateLabel(this WorkflowActionType actionType)
    {
        return actionType switch
        {
            WorkflowActionType.Cancel or WorkflowActionType.Cancel_OCFO => Resources.Records_WorkflowCancel,
            WorkflowActionType.Restore => Resources.Records_WorkflowRestore,
            WorkflowActionType.Complete => Resources.Records_WorkflowComplete,
            WorkflowActionType.Issue => Resources.Records_WorkflowIssue,
            WorkflowActionType.Share => Resources.Records_WorkflowShare,
            WorkflowActionType.Reprint => Resources.Records_WorkflowReprint,
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    /// <summary>
    /// Generate the required message for actions that are explicitly part of the workflow
    /// </summary>
    public static string GenerateRequiredMessage(this IWorkflowAction action)
    {
        return action.ActionType.GenerateRequiredMessage();
    }

    /// <summary>
    /// Generate IFormAction mappable messages
    /// </summary>
    public static string GenerateRequiredMessage(this IFormAction action)
    {
        // Arm order matters: an action that is both an IWorkflowAction and a wrapper takes the
        // first arm. An accepted issue borrows the Complete message here but the Share message in
        // GenerateIncompleteMessage, and any other action yields null.
        return action switch
        {
            IWorkflowAction workflowAction => workflowAction.GenerateRequiredMessage(),
            IFormActionWrapper formActionWrapper => formActionWrapper.WrappedAction.GenerateRequiredMessage(),
            IUIFormAction { ActionType: UIActionType.AcceptIssue } =>
                WorkflowActionType.Complete.GenerateRequiredMessage(), // Accept on issued, simulate as complete
            _ => null
        };
    }

    /// <summary>
    /// Generate the required message all possible workflow actions
    /// </summary>
    public static string GenerateRequiredMessage(this WorkflowActionType actionType)
    {
        // Types without a message do not throw. They get an error text naming the value; for
        // example, Restore yields "Error - unexpected action type Restore".
        return actionType switch
        {
            WorkflowActionType.Issue => Resources.Records_RequiredIssueDescription,
            WorkflowActionType.Complete => Resources.Records_RequiredRmsDescription,
            WorkflowActionType.Share => Resources.Records_RequiredShareDescription,
            _ => $"Error - unexpected action type {actionType}"
        };
    }

    /// <summary>
    /// Generate the required message based on provided context.
    /// Context: Completed is being accessed from RMS or Share screen
    /// </summary>
    public static string GeneratedRequiredMessage(this CompletenessStage completenessStage)
    {
        // The Share stage reuses the Complete message rather than the Share one, and unlisted
        // stages yield null.
        return completenessStage switch
        {
            CompletenessStage.Issue => WorkflowActionType.Issue.GenerateRequiredMessage(),
            CompletenessStage.Complete => WorkflowActionType.Complete.GenerateRequiredMessage(),
            CompletenessStage.Share => WorkflowActionType.Complete.GenerateRequiredMessage(),
            _ => null
        };
    }

    /// <summary>
    /// Generate the incomplete message for actions that are explicitly part of the workflow
    /// </summary>
    public static string GenerateIncompleteMessage(this IWorkflowAction action)
    {
        return action.ActionType.GenerateIncompleteMessage();
    }

    /// <summary>
    /// Generate IFormAction mappable messages
    /// </summary>
    public static string GenerateIncompleteMessage(this IFormAction action)
    {
        // This has the same shape as the required-message overload, except that an accepted issue
        // maps to Share instead of Complete.
        return action switch
        {
            IWorkflowAction workflowAction => workflowAction.GenerateIncompleteMessage(),
            IFormActionWrapper formActionWrapper => formActionWrapper.WrappedAction.GenerateIncompleteMessage(),
            IUIFormAction { ActionType: UIActionType.AcceptIssue } =>
                WorkflowActionType.Share.GenerateIncompleteMessage(), // Accept on issued, simulate as share
            _ => null
        };
    }

    public static string GenerateIncompleteMessage(this WorkflowActionType actionType)
    {
        return actionType switch
        {
            WorkflowActionType.Issue => Resources.Records_IncompleteIssue,
            WorkflowActionType.Complete => Resources.Records_IncompleteComplete,
            WorkflowActionType.Share => Resources.Records_IncompleteShare,
            _ => $"Error - unexpected action type {actionType}"
        };
    }

    /// <summary>
    /// Actions that are not workflow actions are ignored without error, so callers can pass any
    /// form action.
    /// </summary>
    public static void TryExecute(this IFormAction formAction)
    {
        if (formAction is IWorkflowAction workflowAction)
        {
            workflowAction.Execute();
        }
    }
}
