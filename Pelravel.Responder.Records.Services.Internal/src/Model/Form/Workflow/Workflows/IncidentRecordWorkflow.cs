/*
 * Defines its own incident-record states without the standard Draft state. A form with no stored
 * state begins in IrCreateInErrorCreating, entered as a transient state.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.IncidentRecord;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Workflows
{
    public class IncidentRecordWorkflow : BaseWorkflow
    {
        public IncidentRecordWorkflow(ILogger<IncidentRecordWorkflow> logger) : base(logger)
        {
            DefineInitialState(ClientFormState.IrCreateInErrorCreating, true);
            // The creating and updating states offer share and cancel actions, while
            // IrCreateInErrorUploaded has none.
            DefineState(ClientFormState.IrCreateInErrorCreating)
                .WithAction(new ShareIrCreateAction())
                .WithAction(new CancelIrCreateAction());
            DefineState(ClientFormState.IrCreateInErrorUploaded);
            DefineState(ClientFormState.IrEditInErrorUpdating)
                .WithAction(new ShareIrEditAction())
                .WithAction(new CancelIrEditAction());
            // Received runs its edit-start action automatically instead of offering it to the
            // user.
            DefineState(ClientFormState.IrEditInErrorReceived)
                .WithAutoAction(new StartIrEditAutoExecuteAction());
            // The true flag makes Completed read-only here as well.
            DefineState(ClientFormState.Completed, true);
        }
    }
}
