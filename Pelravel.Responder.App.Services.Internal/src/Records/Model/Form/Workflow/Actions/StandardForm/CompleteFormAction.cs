/*
 * Marks a form complete unless its blocked stages include Complete. Execute picks the next sent
 * status, records the Complete state and history entry, then starts attachment generation without
 * waiting for it.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.StandardForm;

public class CompleteFormAction : BaseWorkflowAction
{
	public CompleteFormAction()
		: base(WorkflowActionType.Complete)
	{
	}

	public override bool CanExecute()
	{
		return !Form.BlockedStages.HasFlag(CompletenessStage.Complete);
	}

	protected override void Execute(IFormInternal form, IFormUpdateContext context)
	{
		// A form with an attachment spec goes to Pending, because its attachments still have to be
		// produced; any other form goes straight to Ready.
		CurrentStateV3SentStatus nextStatus = (form.HasAttachmentSpec() ? CurrentStateV3SentStatus.Unknown : CurrentStateV3SentStatus.Queued);
		CompleteForm(form, context, nextStatus);
		// Started after the state update, so generation sees the completed form.
		form.FireAndForgetGenerateAttachments();
	}

	/// <summary>
	/// Protected so that subclasses can complete a form with a sent status of their own choosing.
	/// </summary>
	protected void CompleteForm(IFormInternal form, IFormUpdateContext context, CurrentStateV3SentStatus nextStatus)
	{
		form.InternalFormMetaData.UpdateFormState(ClientFormState.Completed, RecentStatusChangeHistoryAction.COMPLETE, context, nextStatus);
	}
}
