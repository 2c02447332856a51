/*
 * Shares an edited incident record by returning the form to the Shared state with a Share
 * history entry and then ending the transient state with false. It does not override CanExecute.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.IncidentRecord;

public class ShareIrEditAction : BaseWorkflowAction
{
	public ShareIrEditAction()
		: base(WorkflowActionType.Share)
	{
	}

	protected override void Execute(IFormInternal form, IFormUpdateContext context)
	{
		form.InternalFormMetaData.UpdateFormState(ClientFormState.Shared, RecentStatusChangeHistoryAction.SHARE, context);
		form.EndTransientState(false);
	}
}
