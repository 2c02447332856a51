/*
 * Marks itself as a review workflow and adds only a complete action to Draft. It defines no
 * initial state, so the form's state must already be set; a null state maps to the unknown state.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.StandardForm;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Workflows
{
    public class StandardReviewWorkflow : BaseStandardFormWorkflow
    {
        public StandardReviewWorkflow(ILogger<StandardReviewWorkflow> logger) : base(logger, true)
        {
            DraftState
                .WithAction(new CompleteFormAction());
        }
    }
}
