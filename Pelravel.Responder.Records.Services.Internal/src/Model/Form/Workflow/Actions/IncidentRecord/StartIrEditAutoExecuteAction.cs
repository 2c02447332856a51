/*
 * Puts an incident report into editing mode automatically when an edit triggers it. Activate makes
 * the form force tracking of revert values and Deactivate stops it, which covers the whole time
 * the action is active. Running the action opens a transient state, clears the expiry date, and
 * marks the form EditingIR with an Editing history entry.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.IncidentRecord
{
    public class StartIrEditAutoExecuteAction : BaseTriggerOnEditAutoExecuteWorkflowAction
    {
        #region Overrides

        public override void Activate(IFormUpdateContext context)
        {
            base.Activate(context);
            Form.ForceTrackingRevertValue();
        }

        public override void Deactivate(IFormUpdateContext context)
        {
            base.Deactivate(context);
            Form.StopForceTrackingRevertValue();
        }

        protected override bool CanExecute(IFormUpdateContext context)
        {
            // Runs only for updates that are not state changes, so entering or leaving a workflow
            // state does not start an edit by itself.
            return !context.IsStateChange;
        }

        protected override void Execute(IFormUpdateContext context)
        {
            Form.StartTransientState(true);
            Form.SetFormExpiryDateUnsafe(null, context);
            Form.InternalFormMetaData.UpdateFormState(ClientFormState.EditingIR, RecentStatusChangeHistoryAction.Editing, context);
        }

        #endregion
    }
}
