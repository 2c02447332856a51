/*
 * Builds a new workflow for a form category by defining client form states and attaching actions
 * to each. Every workflow except the review workflow starts from CreateWorkflow, which adds the
 * preview and duplicate actions and, with dev tools on, replay and print. Feature flags decide
 * some actions at build time, so a flag change affects only workflows built afterwards. Share
 * workflows move between a normal state and a share transient state. They return through an
 * auto-execute action that fires on edits that are not state changes.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.Citation;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow;

public class WorkflowFactory : IWorkflowFactory
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly IFeatureService _featureService;
    private readonly IEntitiesProvider _entitiesProvider;

    public WorkflowFactory(ILoggerFactory loggerFactory, IFeatureService featureService,
         IEntitiesProvider entitiesProvider)
    {
        _loggerFactory = loggerFactory;
        _featureService = featureService;
        _entitiesProvider = entitiesProvider;
    }

    /// <summary>
    /// Several categories share a builder: Complete, Residential and TriDataComplete get the same
    /// workflow, and IssueCitation and ResidentialVerification get the default one. Any unlisted
    /// category gets the read-only workflow. Each call builds a new instance, so no workflow is
    /// shared between forms.
    /// </summary>
    public Internal.IInternalWorkflow GenerateWorkflow(FormCategory category)
    {
        return category switch
        {
            FormCategory.IssueComplete => CreateIssueCompleteWorkflow(),
            FormCategory.Complete => CreateCompleteWorkflow(),
            FormCategory.Residential => CreateCompleteWorkflow(),
            FormCategory.TriDataComplete => CreateCompleteWorkflow(),
            FormCategory.Share => ShareWorkflow(),
            FormCategory.ShareStarter => CreateShareStarterWorkflow(),
            FormCategory.IncidentRecord => ReadOnlyIncidentRecordWorkflow(),
            FormCategory.IssueCitation => DefaultWorkflow(),
            FormCategory.CallForService => CallForServiceWorkflow(),
            FormCategory.CaseReport => CaseReportWorkflow(),
            FormCategory.ResidentialVerification => DefaultWorkflow(),
            _ => ReadOnlyWorkflow()
        };
    }

    /// <summary>
    /// Only Complete, TriDataComplete, CaseReport and Residential have a review workflow; any other
    /// category, for example Share, throws ArgumentException.
    /// </summary>
    public Internal.IInternalWorkflow GenerateReviewWorkflow(FormCategory category)
    {
        return category switch
        {
            FormCategory.Complete or
                FormCategory.TriDataComplete or
                FormCategory.CaseReport or
                FormCategory.Residential
                => SendToRMSReviewWorkflow(),
            _ => throw new ArgumentException($"No review workflow defined for {category}")
        };
    }

    /// <summary>
    /// Transient carries cancel and RMS final review actions, WorkDraft a primary restore, and
    /// Completed has no state actions.
    /// </summary>
    private Workflow CreateCompleteWorkflow()
    {
        var workflow = CreateWorkflow();

        workflow.AddGeneralAction(new CaseNumberAwareCopyFromFormAction());

        workflow
            .DefineState(ClientFormState.Transient)
            .WithCancelUpdateStateAction()
            .WithReviewAction(CompletenessStage.RmsFinalReview);

        workflow
            .DefineState(ClientFormState.WorkDraft)
            .WithPrimaryRestoreStateAction();

        workflow
            .DefineState(ClientFormState.Completed);

        return workflow;
    }

    private Workflow CreateIssueCompleteWorkflow()
    {
        var workflow = CreateWorkflow();

        // The copy-from action is added only when the call-for-service copy flag is on at build
        // time.
        if (_featureService.IsCopyFromCallForServiceEnabled())
        {
            workflow.AddGeneralAction(new CaseNumberAwareCopyFromFormAction());
        }

        workflow
            .DefineState(ClientFormState.WorkDraft)
            .WithPrimaryRestoreStateAction();

        // The citation issue action is appended straight to the state's internal list, because
        // that list is exposed as internal to this assembly.
        workflow
            .DefineState(ClientFormState.Transient)
            .WithCancelUpdateStateAction()
            ._formActions.Add(new CitationIssueWorkflowAction());

        // Printed gets a reprint action and the citation completion action; Completed gets an
        // evidence-upload auto action plus reprint.
        workflow
            .DefineState(ClientFormState.Printed)
            .WithReprintAction()
            ._formActions.Add(new CitationCompleteWorkflowAction());

        workflow
            .DefineState(ClientFormState.Completed)
            .WithEvidenceUploadedAutoExecuteWorkFlowAction()
            .WithReprintAction();

        return workflow;
    }

    private Workflow ShareWorkflow()
    {
        // Marks the workflow as a share workflow. The flow runs Transient → Restore →
        // ShareTransient, recorded as Save. From ShareTransient, the first edit that is not a
        // state change returns to Transient, recorded as Cancel.
        var workflow = CreateWorkflow(true);

        workflow
            .DefineState(ClientFormState.Transient)
            .WithPrimaryUpdateStateAction(WorkflowActionType.Restore,
                ClientFormState.ShareTransient,
                RecentStatusChangeHistoryAction.Save);

        workflow
            .DefineState(ClientFormState.ShareTransient)
            .WithRestoreAutoExecuteWorkFlowAction(ClientFormState.Transient,
                RecentStatusChangeHistoryAction.Cancel,
                IsNotStateChange);

        workflow
            .DefineState(ClientFormState.Completed);

        return workflow;
    }

    private Internal.IInternalWorkflow CreateShareStarterWorkflow()
    {
        var workflow = CreateWorkflow(true);

        // Makes ShareDraft the initialization state; the meaning of the true argument is defined
        // by Workflow.
        workflow
            .DefineInitializationState(ClientFormState.ShareDraft, true);

        // ShareDraft moves to ShareStarterComplete on form completion with no history entry, and
        // it can be discarded.
        workflow
            .DefineState(ClientFormState.ShareDraft)
            .WithPrimaryUpdateFromTransientStateOnFormCompleteAction(WorkflowActionType.Restore, ClientFormState.ShareStarterComplete,
                RecentStatusChangeHistoryAction.None)
            .WithDiscardAction();

        workflow
            .DefineState(ClientFormState.ShareStarterComplete);

        workflow
            .DefineState(ClientFormState.ShareStarterEntityStateComplete)
            .WithPrimaryUpdateFromTransientStateAction(WorkflowActionType.Restore, ClientFormState.ShareTransient,
                RecentStatusChangeHistoryAction.Save)
            .WithRevertStateFromTransientAction();

        // This mirrors ShareWorkflow, except that the auto action returns to
        // ShareStarterEntityStateComplete instead of Transient.
        workflow
            .DefineState(ClientFormState.ShareTransient)
            .WithRestoreAutoExecuteToTransientStateWorkFlowAction(ClientFormState.ShareStarterEntityStateComplete,
                RecentStatusChangeHistoryAction.Cancel,
                IsNotStateChange);

        workflow
            .DefineState(ClientFormState.Completed);

        return workflow;
    }

    /// <summary>
    /// Only Completed is defined, with the common general actions from CreateWorkflow.
    /// </summary>
    private Workflow ReadOnlyWorkflow()
    {
        var workflow = CreateWorkflow();

        workflow
            .DefineState(ClientFormState.Completed);

        return workflow;
    }

    private Workflow ReadOnlyIncidentRecordWorkflow()
    {
        return ReadOnlyWorkflow();
    }

    /// <summary>
    /// A read-only workflow plus a copy-to action that uses the entities provider.
    /// </summary>
    private Internal.IInternalWorkflow CallForServiceWorkflow()
    {
        var args = ReadOnlyIncidentRecordWorkflow();

        args.AddGeneralAction(new CopyToFormAction(_entitiesProvider));

        return args;
    }

    private Internal.IInternalWorkflow CaseReportWorkflow()
    {
        var workflow = CreateWorkflow();

        workflow.AddGeneralAction(new CaseNumberAwareCopyFromFormAction());

        // Transient gets the victim receipt and review actions before the cancel action, so they
        // are added in that order.
        workflow
            .DefineState(ClientFormState.Transient)
            .WithVictimReceiptThenReviewWorkflowActions()
            .WithCancelUpdateStateAction();

        workflow
            .DefineState(ClientFormState.WorkDraft)
            .WithPrimaryRestoreStateAction();

        workflow
            .DefineState(ClientFormState.Completed);

        return workflow;
    }

    private Internal.IInternalWorkflow SendToRMSReviewWorkflow()
    {
        // Built directly, so it has none of the common general actions; the third constructor
        // argument is true here, while CreateWorkflow always passes false.
        var workflow = new Workflow(_loggerFactory.CreateLogger<Workflow>(), false, true);

        // ForceComplete moves Transient to Completed, records Finalize, and passes FromClient as
        // the sent status.
        workflow
            .DefineState(ClientFormState.Transient)
            .WithPrimaryUpdateStateAction(WorkflowActionType.ForceComplete, ClientFormState.Completed,
                RecentStatusChangeHistoryAction.Finalize, CurrentStateSentStatus.FromClient);

        workflow
            .DefineState(ClientFormState.WorkDraft);

        workflow
            .DefineState(ClientFormState.Completed);

        return workflow;
    }

    /// <summary>
    /// Used as the auto-action condition, so edits that are themselves state changes do not trigger
    /// the return.
    /// </summary>
    private static bool IsNotStateChange(IFormUpdateContext context)
    {
        return !context.IsStateChange;
    }

    private Workflow DefaultWorkflow()
    {
        var workflow = CreateWorkflow();

        workflow.DefineState(ClientFormState.Transient);

        return workflow;
    }

    private Workflow CreateWorkflow(bool isShareWorkflow = false)
    {
        var workflow = new Workflow(_loggerFactory.CreateLogger<Workflow>(), isShareWorkflow, false);

        // These general actions go on every workflow built through this method, before any
        // category-specific actions.
        workflow.AddGeneralAction(UIFormAction.CreateTyped(UIActionType.PreviewForm));
        workflow.AddGeneralAction(new DuplicateFormAction(_featureService));

        if (_featureService.IsDevToolsEnabled())
        {
            workflow.AddGeneralAction(UIFormAction.CreateTyped(UIActionType.ReplayForm));
            // Print is offered only for forms whose PrintTemplate is non-null.
            workflow.AddGeneralAction(UIFormAction.CreateTyped(UIActionType.PrintForm, x => x.PrintTemplate != null));
        }

        return workflow;
    }
}
