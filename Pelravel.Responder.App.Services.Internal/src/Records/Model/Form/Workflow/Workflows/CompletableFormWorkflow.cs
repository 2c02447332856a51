/*
 * Extends the standard form workflow by adding a ReviewMagicModeWorkflowAction, built from the
 * form info, to the Draft state. It is offered as a user action only while the form is in Draft,
 * next to whatever the standard workflow already attaches there.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Workflows
{
    public class CompletableFormWorkflow : StandardFormWorkflow
    {
        public CompletableFormWorkflow(ILogger<CompletableFormWorkflow> logger, IFeatureService featureService, IEntitiesProvider entitiesProvider, IFormInfo formInfo) : base(logger, featureService, entitiesProvider, formInfo)
        {
            var action = new ReviewMagicModeWorkflowAction(formInfo);
            DraftState.WithAction(action);
        }
    }
}
