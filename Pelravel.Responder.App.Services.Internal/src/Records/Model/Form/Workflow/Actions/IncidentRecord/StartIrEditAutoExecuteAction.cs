/*
 * Starts an incident-record edit automatically when an edit triggers it. While active, it forces
 * the form to track revert values. Execute opens a transient state, clears the expiry date and
 * moves the form to Editing with an Update history entry.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.IncidentRecord;

public class StartIrEditAutoExecuteAction : BaseTriggerOnEditAutoExecuteWorkflowAction
{
	public override void Activate(IFormUpdateContext context)
	{
		base.Activate(context);
		// Paired with the StopForceTrackingRevertValue call in Deactivate.
		Form.ForceTrackingRevertValue();
	}

	public override void Deactivate(IFormUpdateContext context)
	{
		base.Deactivate(context);
		Form.StopForceTrackingRevertValue();
	}

	protected override bool CanExecute(IFormUpdateContext context)
	{
		// Skips updates that are themselves state changes, so this action's own state update does
		// not start the edit again.
		return !context.IsStateChange;
	}

	protected override void Execute(IFormUpdateContext context)
	{
		// The transient state is opened before the metadata changes, so the share and cancel
		// actions can end it later.
		Form.StartTransientState(true);
		Form.SetFormExpiryDateUnsafe(null, context);
		Form.InternalFormMetaData.UpdateFormState(ClientFormState.Editing, RecentStatusChangeHistoryAction.UPDATE, context);
	}
}
