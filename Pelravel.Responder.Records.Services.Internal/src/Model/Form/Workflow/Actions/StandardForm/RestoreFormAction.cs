/*
 * Restores a form: running the action first clears the form's expiry date, then moves its metadata
 * to the Restored state with a Restored history entry.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.StandardForm
{
    public class RestoreFormAction : BaseWorkflowAction
    {
        #region Constructors

        public RestoreFormAction()
            : base(WorkflowActionType.Restore) { }

        #endregion

        #region Overrides

        protected override void Execute(IFormInternal form, IFormUpdateContext context)
        {
            // Passing null removes any expiry date the form carried, within the same update
            // context as the state change that follows.
            form.SetFormExpiryDateUnsafe(null, context);
            form.InternalFormMetaData.UpdateFormState(ClientFormState.Restored, RecentStatusChangeHistoryAction.Restored, context);
        }

        #endregion
    }
}
