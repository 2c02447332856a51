/*
 * Cancelling the creation of an incident record discards the whole form instead of ending a
 * transient state.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.IncidentRecord;

public class CancelIrCreateAction : BaseWorkflowAction
{
	public CancelIrCreateAction()
		: base(WorkflowActionType.Cancel)
	{
	}

	protected override void Execute(IFormInternal form, IFormUpdateContext context)
	{
		form.Discard();
	}
}
