/*
 * Gives Draft a review action and a victim-receipt action for the user, plus a controller that
 * runs automatically in Draft on top of the standard workflow.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.CaseReport;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Workflows
{
    public class IssueVictimReceiptWorkflow : StandardFormWorkflow
    {
        public IssueVictimReceiptWorkflow(ILogger<IssueVictimReceiptWorkflow> logger,
            IFeatureService featureService,
            IEntitiesProvider entitiesProvider,
            IFormInfo formInfo) : base(logger, featureService, entitiesProvider, formInfo)
        {
            var reviewAction = new CaseReportReviewAction();
            var victimReceiptAction = new CaseReportVictimReceiptAction();
            // The controller receives the same two instances that are attached to Draft, so it
            // works with the very actions the user is offered.
            var autoExecuteAction = new CaseReportVictimReceiptController(victimReceiptAction, reviewAction);
            DraftState.WithAction(reviewAction)
                .WithAction(victimReceiptAction)
                .WithAutoAction(autoExecuteAction);
        }
    }
}
