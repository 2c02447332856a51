/*
 * Extends the standard form workflow for printed tickets. The draft state gains an issue action. A
 * new issued state has an auto action: a controller built over the signature capture and review
 * actions. That state also offers those two actions and reprint. The completed state gains an
 * evidence auto action and reprint. A print preview general action is added only when dev tools
 * are enabled.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Citation;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Workflows
{
    public class IssuePrintedTicketWorkflow : StandardFormWorkflow
    {
        public IssuePrintedTicketWorkflow(ILogger<IssuePrintedTicketWorkflow> logger,
            IFeatureService featureService,
            IEntitiesProvider entitiesProvider,
            IFormInfo formInfo)
            : base(logger, featureService, entitiesProvider, formInfo)
        {
            // This runs after the base constructor, so DraftState already holds the base actions
            // such as cancel, and the issue action is added alongside them.
            DraftState.WithAction(new CitationIssueWorkflowAction());

            var issuedState = DefineState(ClientFormState.Issued);
            var captureAction = new CaptureSignatureAction();
            var reviewAction = new CitationReviewAction(formInfo);
            // The same capture and review instances go into the controller and onto the issued
            // state, so the controller works with exactly the actions that state offers.
            var reviewController = new CitationReviewController([captureAction, reviewAction]);

            issuedState
                .WithAutoAction(reviewController)
                .WithAction(captureAction)
                .WithAction(reviewAction)
                .WithAction(new ReprintWorkflowAction());

            CompletedState
                .WithAutoAction(new EvidenceUploadedAutoExecuteAction())
                .WithAction(new ReprintWorkflowAction());

            if (featureService.IsDevToolsEnabled())
            {
                WithGeneralAction(new PrintPreviewAction());
            }
        }
    }
}
