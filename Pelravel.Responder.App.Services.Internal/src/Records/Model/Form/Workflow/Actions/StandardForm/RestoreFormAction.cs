/*
 * Restores a form by clearing its expiry date and then moving it back to the CreateNew state with
 * a Restore history entry, both within the same update context. It does not override CanExecute.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.StandardForm;

public class RestoreFormAction : BaseWorkflowAction
{
	public RestoreFormAction()
		: base(WorkflowActionType.Restore)
	{
	}

	protected override void Execute(IFormInternal form, IFormUpdateContext context)
	{
		form.SetFormExpiryDateUnsafe(null, context);
		form.InternalFormMetaData.UpdateFormState(ClientFormState.Draft, RecentStatusChangeHistoryAction.UNCANCEL, context);
	}
}
