/*
 * Adds victim receipt handling to the standard form workflow. The draft state gets a case report
 * review action, a receipt action, and an auto action controller built over those same two
 * instances.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.CaseReport;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Workflows
{
    public class IssueVictimReceiptWorkflow : StandardFormWorkflow
    {
        public IssueVictimReceiptWorkflow(ILogger<IssueVictimReceiptWorkflow> logger,
            IFeatureService featureService,
            IEntitiesProvider entitiesProvider,
            IFormInfo formInfo)
            : base(logger, featureService, entitiesProvider, formInfo)
        {
            var review = new CaseReportReviewAction(formInfo);
            var action = new CaseReportVictimReceiptAction();
            // The controller takes the very review and receipt instances that are added to the
            // draft state below, not separate copies.
            var acController = new CaseReportVictimReceiptController(action, review);

            DraftState
                .WithAction(review)
                .WithAction(action)
                .WithAutoAction(acController);
        }
    }
}
