/*
 * Cancels creation of an incident report: the workflow's Cancel action discards the form outright
 * and records no state change.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.IncidentRecord
{
    public class CancelIrCreateAction : BaseWorkflowAction
    {
        public CancelIrCreateAction()
            : base(WorkflowActionType.Cancel) { }

        protected override void Execute(IFormInternal form, IFormUpdateContext context)
        {
            form.Discard();
        }
    }
}
