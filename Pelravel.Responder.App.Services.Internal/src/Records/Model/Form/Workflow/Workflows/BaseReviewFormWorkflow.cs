/*
 * Base for review workflows: it marks itself as a review workflow and registers a single review
 * state, chosen by the caller, to which subclasses attach their actions.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Workflow;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Workflows
{
    public abstract class BaseReviewFormWorkflow : BaseWorkflow
    {
        protected BaseReviewFormWorkflow(ILogger<BaseReviewFormWorkflow> logger, ClientFormState reviewState) : base(logger, true)
        {
            ReviewState = DefineState(reviewState);
        }

        protected WorkflowState ReviewState { get; }
    }
}
