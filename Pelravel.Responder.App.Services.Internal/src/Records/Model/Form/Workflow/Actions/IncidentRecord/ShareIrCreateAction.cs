/*
 * Shares a newly created incident record, and is offered only while the form is not blocked. While
 * its state is entered, it listens for the form's completion changes and re-raises them, so
 * availability is re-checked as fields are filled in. Execute moves the form to Shared with a
 * Create history entry and then ends the transient state.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.IncidentRecord;

public class ShareIrCreateAction : BaseConditionalWorkflowAction
{
	public ShareIrCreateAction()
		: base(WorkflowActionType.Share)
	{
	}

	/// <summary>
	/// Subscribed on entering the state and removed on leaving it, so events only arrive while this
	/// state is current.
	/// </summary>
	public override void OnStateEnter(IFormUpdateContext context)
	{
		base.OnStateEnter(context);
		Form.CompleteStatusChanged += FormOnCompleteStatusChanged;
	}

	public override void OnStateLeave(IFormUpdateContext context)
	{
		base.OnStateLeave(context);
		Form.CompleteStatusChanged -= FormOnCompleteStatusChanged;
	}

	private void FormOnCompleteStatusChanged(object sender, EventArgs e)
	{
		RaiseStateChanged();
	}

	/// <summary>
	/// The form passed in is checked, not the Form property.
	/// </summary>
	protected override bool CanExecute(IFormInternal form, IFormUpdateContext context)
	{
		return !form.IsBlocked;
	}

	protected override void Execute(IFormInternal form, IFormUpdateContext context)
	{
		form.InternalFormMetaData.UpdateFormState(ClientFormState.Shared, RecentStatusChangeHistoryAction.CREATE, context);
		// Runs after the state update and passes false, unlike CancelIrEditAction which passes
		// true.
		form.EndTransientState(false);
	}
}
