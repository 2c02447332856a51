/*
 * A user-type action that moves the form's metadata to Cancelled and records a Canceled
 * status-change history entry in the same update context. The standard workflow attaches it only
 * to Draft.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.StandardForm
{
    public class CancelFormAction : BaseWorkflowAction
    {
        public CancelFormAction() : base(WorkflowActionType.User)
        {
        }

        protected override void Execute(IFormInternal form, IFormUpdateContext context)
        {
            form.InternalFormMetaData.UpdateFormState(ClientFormState.Cancelled, RecentStatusChangeHistoryAction.Canceled, context);
        }
    }
}
