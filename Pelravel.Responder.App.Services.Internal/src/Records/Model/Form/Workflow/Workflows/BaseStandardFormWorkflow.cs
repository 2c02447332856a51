/*
 * Base for ordinary form workflows. It registers Draft as editable and Cancelled and Completed as
 * read-only, and exposes all three so subclasses can attach actions to them; the review flag goes
 * straight to BaseWorkflow.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Workflow;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Workflows
{
    public abstract class BaseStandardFormWorkflow : BaseWorkflow
    {
        protected BaseStandardFormWorkflow(ILogger<BaseStandardFormWorkflow> logger, bool isReviewWorkflow = false) : base(logger, isReviewWorkflow)
        {
            DraftState = DefineState(ClientFormState.Draft);
            CancelledState = DefineState(ClientFormState.Cancelled, true);
            CompletedState = DefineState(ClientFormState.Completed, true);
        }

        protected WorkflowState DraftState { get; }
        protected WorkflowState CancelledState { get; }
        protected WorkflowState CompletedState { get; }
    }
}
