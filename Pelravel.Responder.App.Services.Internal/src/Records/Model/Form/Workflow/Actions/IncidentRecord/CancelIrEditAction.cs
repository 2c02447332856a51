/*
 * Cancelling an incident-record edit ends the form's transient state with revert set to
 * true, whereas the share actions pass false.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.IncidentRecord;

public class CancelIrEditAction : BaseWorkflowAction
{
	public CancelIrEditAction()
		: base(WorkflowActionType.Cancel)
	{
	}

	protected override void Execute(IFormInternal form, IFormUpdateContext context)
	{
		form.EndTransientState(revert: true);
	}
}
