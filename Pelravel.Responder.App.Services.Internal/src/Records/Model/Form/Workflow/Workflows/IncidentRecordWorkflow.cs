/*
 * Drives the lightweight incident record. A new record starts in Creating through a transient
 * initial-state action. Creating and Editing offer share and cancel actions, Created offers
 * none, Shared runs an auto action, and Completed is read-only.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.Workflow;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Workflows
{
    public class IncidentRecordWorkflow : BaseWorkflow
    {
        public IncidentRecordWorkflow(ILogger<IncidentRecordWorkflow> logger) : base(logger)
        {
            // Creating is also defined just below, so the initial state resolves to a real state
            // instead of Unknown.
            DefineInitialState(ClientFormState.Creating, true);
            DefineState(ClientFormState.Creating)
                .WithAction(new ShareIrCreateAction())
                .WithAction(new CancelIrCreateAction());
            DefineState(ClientFormState.Created);
            DefineState(ClientFormState.Editing)
                .WithAction(new ShareIrEditAction())
                .WithAction(new CancelIrEditAction());
            DefineState(ClientFormState.Shared)
                .WithAutoAction(new StartIrEditAutoExecuteAction());
            DefineState(ClientFormState.Completed, true);
        }
    }
}
