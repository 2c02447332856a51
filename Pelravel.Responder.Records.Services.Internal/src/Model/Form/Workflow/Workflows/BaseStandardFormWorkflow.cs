/*
 * Defines the draft, cancelled and completed states that every standard form workflow shares. It
 * keeps them in properties so that subclass constructors, which run after this one, can attach
 * actions to them. No initial state is chosen here.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Workflows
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
