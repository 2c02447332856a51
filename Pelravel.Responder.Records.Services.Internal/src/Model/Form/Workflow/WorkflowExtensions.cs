/*
 * Fluent builders that configure a Workflow: they define states keyed by ClientFormState, choose
 * the initialization state, and attach user actions (_formActions) and auto-execute actions
 * (_autoActions) to a WorkflowState. Each With method returns the same state so calls can be
 * chained. User actions that change state wrap the metadata update in form.Edit to get an update
 * context. Auto-execute actions are handed a context and call UpdateFormStateActionUnsafe
 * directly. Restore variants also clear the form's expiry date before the state update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.CaseReport;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow;

public static class WorkflowExtensions
{
    /// <summary>
    /// States that DefineState makes read-only when no flag is given.
    /// </summary>
    private static readonly IEnumerable<ClientFormState> s_defaultReadOnlyStates = [ClientFormState.Canceled, ClientFormState.Deleted];
    
    internal static WorkflowState DefineState(this Workflow workflow, ClientFormState state)
    {
        // For example, Canceled or Deleted gives a read-only state, while Draft gives an editable
        // one.
        return DefineState(workflow, state, s_defaultReadOnlyStates.Contains(state));
    }

    internal static WorkflowState DefineState(this Workflow workflow, ClientFormState state, bool isReadOnly)
    {
        var workflowState = new WorkflowState(state, isReadOnly);
        // Defining the same state twice replaces the first definition.
        workflow._workflowStates[state] = workflowState;
        return workflowState;
    }

    internal static Workflow DefineInitializationState(this Workflow workflow, ClientFormState toState, bool isTransient = false)
    {
        // Replaces the default Draft initializer set in the Workflow constructor.
        workflow._initializationWorkflowAction = InitializationWorkflowAction.CreateStateInitializer(toState, isTransient);
        return workflow;
    }

    internal static WorkflowState WithCancelUpdateStateAction(this WorkflowState workflowState)
    {
        // Moves the form to Canceled with a Canceled history entry and can always run.
        AddWorkflowAction(workflowState, WorkflowActionType.Cancel, f =>
        {
            UpdateFormStateAction(f, ClientFormState.Canceled, RecentStatusChangeHistoryAction.Canceled);
        }, _ => true);
        return workflowState;
    }

    internal static WorkflowState WithPrimaryUpdateStateAction(this WorkflowState workflowState,
        WorkflowActionType actionType, ClientFormState toState, RecentStatusChangeHistoryAction historyAction,
        CurrentStateSentStatus? sentStatus = null)
    {
        AddWorkflowAction(workflowState, actionType, f =>
        {
            // sentStatus stays null unless a caller supplies one, and it is passed through to the
            // metadata update.
            UpdateFormStateAction(f, toState, historyAction, sentStatus: sentStatus);
        }, _ => true);
        return workflowState;
    }

    internal static WorkflowState WithReprintAction(this WorkflowState workflowState)
    {
        // Print can only run when the form has a non-empty print template.
        AddWorkflowAction(workflowState, WorkflowActionType.Print, f => f.FireAndForgetPrint(),
            f => !string.IsNullOrEmpty(f.PrintTemplate));
        return workflowState;
    }

    internal static WorkflowState WithDiscardAction(this WorkflowState workflowState)
    {
        // Uses the same Cancel action type as WithCancelUpdateStateAction but discards the form
        // instead of changing its state.
        AddWorkflowAction(workflowState, WorkflowActionType.Cancel, f => f.Discard(), _ => true);
        return workflowState;
    }

    internal static WorkflowState WithPrimaryRestoreStateAction(this WorkflowState workflowState)
    {
        AddWorkflowAction(workflowState, WorkflowActionType.Restore, f =>
        {
            // Returns the form to Draft with a Restored history entry and clears its expiry date.
            UpdateFormStateAction(f, ClientFormState.Draft, RecentStatusChangeHistoryAction.Restored, restoreForm: true);
        }, _ => true);
        return workflowState;
    }

    internal static WorkflowState WithPrimarySendOnFormCompleteAction(this WorkflowState workflowState,
        WorkflowActionType actionType, CompletenessStage completenessStage, ClientFormState toState, RecentStatusChangeHistoryAction historyAction)
    {
        // The MagicModeWorkflowAction built there is dropped, and the state is returned for
        // chaining.
        workflowState.SendOnFormCompleteAction(actionType, completenessStage, toState, historyAction);
        return workflowState;
    }

    internal static WorkflowState WithEvidenceUploadedAutoExecuteWorkFlowAction(this WorkflowState workflowState)
    {
        // Sets the sent status to Completed once the form has an attachment spec and every
        // attachment is uploaded, and leaves the form state unchanged.
        workflowState.AddAutoExecuteWorkflowAction(
            (context, form) =>  { form.InternalFormMetaData.UpdateSentStatus(CurrentStateSentStatus.Completed, context); }, 
            (context, form) => { return form.HasAttachmentSpec() && form.AreAllAttachmentsUploaded(); });

        return workflowState;
    }

    internal static WorkflowState WithRestoreAutoExecuteWorkFlowAction(this WorkflowState workflowState, ClientFormState toState, RecentStatusChangeHistoryAction historyAction, Func<IFormUpdateContext, bool> canExec)
    {
        // The predicate only looks at the context and ignores the form.
        workflowState.AddAutoExecuteWorkflowAction(
            (context, form) => { UpdateFormStateActionUnsafe(context, form, toState, historyAction, restoreForm: true); }, 
            (context, _) => { return canExec(context); });

        return workflowState;
    }


    internal static WorkflowState WithRestoreAutoExecuteToTransientStateWorkFlowAction(this WorkflowState workflowState, ClientFormState transientState, RecentStatusChangeHistoryAction historyAction, Func<IFormUpdateContext, bool> canExec)
    {
        // Same restore update as the method above, but registered as a revertable auto action.
        workflowState.AddRevertableAutoExecuteWorkflowAction(
            (context, form) => { UpdateFormStateActionUnsafe(context, form, transientState, historyAction, restoreForm: true); }, 
            canExec);

        return workflowState;
    }

    internal static WorkflowState WithPrimaryUpdateFromTransientStateAction(this WorkflowState workflowState,
        WorkflowActionType actionType, ClientFormState toState, RecentStatusChangeHistoryAction historyAction)
    {
        AddWorkflowAction(workflowState, actionType, f =>
        {
            UpdateFormStateAction(f, toState, historyAction);
            // The state change is recorded before transience ends.
            f.EndTransientState();
        }, _ => true);
        return workflowState;
    }

    internal static WorkflowState WithPrimaryUpdateFromTransientStateOnFormCompleteAction(this WorkflowState workflowState,
        WorkflowActionType actionType, ClientFormState toState, RecentStatusChangeHistoryAction historyAction)
    {
        // NOTE: this action is only applicable to transient state
        var action = new CompletedFormWorkflowAction(actionType, f =>
        {
            // Unlike AddWorkflowAction, no canExec delegate is given here.
            UpdateFormStateAction(f, toState, historyAction);
            f.EndTransientState();
        });

        workflowState._formActions.Add(action);
        
        return workflowState;
    }

    internal static WorkflowState WithRevertStateFromTransientAction(this WorkflowState workflowState)
    {
        // Ends the transient state with revert requested and writes no state update of its own.
        AddWorkflowAction(workflowState, WorkflowActionType.Cancel, f => f.EndTransientState(revertFromTransience: true), _ => true);
        return workflowState;
    }

    private static void UpdateFormStateAction(this IFormInternal form, ClientFormState toState,
        RecentStatusChangeHistoryAction historyAction, bool restoreForm = false,
        CurrentStateSentStatus? sentStatus = null)
    {
        // Edit supplies the update context, and the Unsafe variant below is for callers that
        // already hold one.
        form.Edit(context =>
        {
            UpdateFormStateActionUnsafe(context, form, toState, historyAction, restoreForm, sentStatus);
        });
    }

    private static void UpdateFormStateActionUnsafe(IFormUpdateContext context, IFormInternal form, ClientFormState toState,
        RecentStatusChangeHistoryAction historyAction, bool restoreForm = false,
        CurrentStateSentStatus? sentStatus = null)
    {
        // Restoring clears the expiry date before the new state is written.
        if (restoreForm)
        {
            form.SetFormExpiryDateUnsafe(null, context);
        }

        // sentStatus is null unless a caller supplied one.
        form.InternalFormMetaData.UpdateFormState(toState, historyAction, context, sentStatus);
    }

    #region CaseReport

    internal static WorkflowState WithVictimReceiptThenReviewWorkflowActions(this WorkflowState workflowState)
    {
        // We need to keep references to these actions because we want the
        // review action to evaluate canExec against the victimReceipt content
        // This prevents the review action from opening without a valid
        // victim receipt
        var review = new CaseReportReviewAction();
        var victimReceipt = new CaseReportVictimReceiptAction();

        workflowState._formActions.Add(review);
        workflowState._formActions.Add(victimReceipt);
        workflowState._autoActions.Add(new CaseReportVictimReceiptController(victimReceipt, review));

        return workflowState;
    }

    internal static WorkflowState WithReviewAction(this WorkflowState workflowState, CompletenessStage complete)
    {
        // The review UI action is wrapped in magic mode and gated by the given completeness stage.
        workflowState._formActions.Add(
            new MagicModeWorkflowAction(complete,
                UIFormAction.CreateTyped(UIActionType.ReviewCaseReport)));

        return workflowState;
    }

    // We now premark the standard temp form-based case reports as 'Completed' at the time the report is
    // opened in a "special" way (i.e. CaseReportManager.TryOpenSendAtCreationForm()) and send as needed on field
    // validation
    private static MagicModeWorkflowAction SendOnFormCompleteAction(this WorkflowState workflowState,
        WorkflowActionType actionType, CompletenessStage completenessStage, ClientFormState toState, RecentStatusChangeHistoryAction historyAction)
    {
        // When it runs, the new state and a Completed sent status are written in a single Edit.
        return workflowState.AddMagicModeAction(completenessStage, f =>
            {
                f.Edit(context =>
                {
                    f.InternalFormMetaData.UpdateFormState(toState, historyAction, context,
                        CurrentStateSentStatus.Completed);
                });
            },
            actionType);
    }

    #endregion

    private static WorkflowAction AddWorkflowAction(this WorkflowState workflowState,
        WorkflowActionType actionType, Action<IFormInternal> executeAction,
        Func<IFormInternal, bool> canExeFunc)
    {
        // Stored in _formActions, which is the list user-facing actions are read from.
        var action = new WorkflowAction(actionType, executeAction, canExeFunc);
        workflowState._formActions.Add(action);
        return action;
    }

    private static BaseAutoExecWorkflowAction AddAutoExecuteWorkflowAction(this WorkflowState workflowState,
        Action<IFormUpdateContext, IFormInternal> executeAction,
        Func<IFormUpdateContext, IFormInternal, bool> canExeFunc)
    {
        // Goes into _autoActions, kept apart from _formActions.
        var action = new AutoExecuteWorkflowAction(executeAction, canExeFunc);
        workflowState._autoActions.Add(action);
        return action;
    }

    private static BaseAutoExecWorkflowAction AddRevertableAutoExecuteWorkflowAction(this WorkflowState workflowState,
    Action<IFormUpdateContext, IFormInternal> executeAction,
    Func<IFormUpdateContext, bool> canExeFunc)
    {
        // Adapts the context-only predicate to the two-argument form by ignoring the form.
        var action = new RevertableAutoExecuteWorkflowAction(executeAction, (context, _) => { return canExeFunc(context); });
        workflowState._autoActions.Add(action);
        return action;
    }

    private static MagicModeWorkflowAction AddMagicModeAction(this WorkflowState workflowState, CompletenessStage completenessStage, Action<IFormInternal> executeAction, WorkflowActionType actionType)
    {
        // The inner action can always run, so gating is left to the completeness stage, and only
        // the wrapper goes into _formActions.
        var actionToWrap = new WorkflowAction(actionType, executeAction, _ => true);
        var action = new MagicModeWorkflowAction(completenessStage, actionToWrap);
        workflowState._formActions.Add(action);
        return action;
    }
}
