/*
 * Cancels editing of an incident report by ending the form's transient state with the transaction
 * reverted, so the changes made since that state began are rolled back.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.IncidentRecord
{
    public class CancelIrEditAction : BaseWorkflowAction
    {
        public CancelIrEditAction()
            : base(WorkflowActionType.Cancel) { }

        protected override void Execute(IFormInternal form, IFormUpdateContext context)
        {
            form.EndTransientState(revertTransaction: true);
        }
    }
}
