/*
 * Shares an edited incident report: it marks the form Updated with an Edited history entry, then
 * ends the transient state without reverting, which keeps the edits.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.IncidentRecord
{
    public class ShareIrEditAction : BaseWorkflowAction
    {
        #region Constructors

        public ShareIrEditAction()
            : base(WorkflowActionType.ShareWithCan) { }

        #endregion

        #region Overrides

        protected override void Execute(IFormInternal form, IFormUpdateContext context)
        {
            form.InternalFormMetaData.UpdateFormState(ClientFormState.Updated, RecentStatusChangeHistoryAction.Edited, context);
            // Unlike the cancel-edit action, no revert flag is passed here.
            form.EndTransientState();
        }

        #endregion
    }
}
