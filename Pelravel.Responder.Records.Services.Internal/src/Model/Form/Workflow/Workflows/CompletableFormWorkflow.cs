/*
 * Behaves as the standard form workflow with one more Draft action: a Finalize UI action wrapped
 * in MagicModeWorkflowAction for CompletenessStage.Complete. A completable form can therefore be
 * finalized from Draft and still keeps every standard general, cancel and restore action.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Workflows
{
    public class CompletableFormWorkflow : StandardFormWorkflow
    {
        public CompletableFormWorkflow(ILogger<CompletableFormWorkflow> logger,
            IFeatureService featureService,
            IEntitiesProvider entitiesProvider,
            IFormInfo formInfo) : base(logger, featureService, entitiesProvider, formInfo)
        {
            DraftState.WithAction(new MagicModeWorkflowAction(CompletenessStage.Complete,
                new UIFormAction(UIActionType.Finalize)));
        }
    }
}
