/*
 * Marks a form completed: running this action, which is registered under the Sent action type,
 * moves the form's metadata to the Completed state, adds a Completed history entry and sets the
 * sent status to complete.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.StandardForm
{
    public class CompleteFormAction : BaseWorkflowAction
    {
        public CompleteFormAction()
            : base(WorkflowActionType.Sent) { }

        protected override void Execute(IFormInternal form, IFormUpdateContext context)
        {
            form.InternalFormMetaData.UpdateFormState(ClientFormState.Completed, RecentStatusChangeHistoryAction.Completed, context, CurrentStateSentStatus.IsComplete);
        }
    }
}
