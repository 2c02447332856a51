/*
 * Extends the standard form workflow with a CitationIssued state. Draft gains the issue action,
 * CitationIssued offers complete and reprint, and Completed adds reprint plus an automatic
 * evidence-upload action.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Trigger;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.Citation;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Workflows
{
    public class IssuePrintedTicketWorkflow : StandardFormWorkflow
    {
        public IssuePrintedTicketWorkflow(ILogger<IssuePrintedTicketWorkflow> logger,
            IFeatureService featureService,
            IEntitiesProvider entitiesProvider,
            IFormInfo formInfo) : base(logger, featureService, entitiesProvider, formInfo)
        {
            var citationIssued = DefineState(Records.Services.Model.Workflow.ClientFormState.CitationIssued);
            DraftState.WithAction(new CitationIssueWorkflowAction());
            citationIssued.WithAction(new CitationCompleteWorkflowAction())
                .WithAction(new ReprintWorkflowAction());
            // CompletedState comes from the base as a read-only state, so only actions are added
            // to it.
            CompletedState
                .WithAutoAction(new EvidenceUploadedAutoExecuteAction())
                .WithAction(new ReprintWorkflowAction());
            // With dev tools on, print preview joins the general actions, alongside the Edited
            // action that the standard workflow adds under the same flag.
            if (featureService.IsDevToolsEnabled())
            {
                WithGeneralAction(new PrintPreviewAction());
            }
        }
    }
}
