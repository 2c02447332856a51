/*
 * Recalls a form according to the Recall control in the server workflow state. The action is
 * available only when that control exists and no recall is already in progress. Both the
 * parameterless Execute and the public Recall overload build a workflow update request with the
 * Recall action. The request's properties receive the control id and the current step id, and the
 * request is sent without awaiting its result. The label and comment permission also come from the
 * Recall control.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.StandardForm;

public class RecallFormAction : BaseWorkflowAction, IRecallWorkflowAction, IServerConfiguredWorkflowAction, IWorkflowAction, IFormAction
{
	/// <summary>
	/// Null when the server defines no Recall control.
	/// </summary>
	public string ServerLabel => GetRecallControlOrDefault()?.ControlLabel;

	/// <summary>
	/// Without a Recall control the comparison is null against Field0, so this yields true; it is
	/// false only when the control exists and its CanAddComment equals Field0.
	/// </summary>
	public bool IsCommentPermitted => GetRecallControlOrDefault()?.CanAddComment != WorkflowControlCanAddComment.Never;

	public RecallFormAction()
		: base(WorkflowActionType.Recall)
	{
	}

	public override bool CanExecute()
	{
		if (GetRecallControlOrDefault() != null)
		{
			// An in-progress recall blocks a second one, even though the control is still present.
			return Form.RecallManager.Status != RecallStatus.Recalling;
		}
		return false;
	}

	/// <summary>
	/// Entry point for callers that supply their own properties, for example a comment; the work
	/// runs inside Form.Update so that it gets an update context.
	/// </summary>
	public void Recall(WorkflowUpdateRequestProperties properties)
	{
		Form.Update(delegate(IFormUpdateContext context)
		{
			Recall(Form, properties, context);
		});
	}

	protected override void Execute(IFormInternal form, IFormUpdateContext context)
	{
		// Starts from empty properties, so no caller-provided values are sent.
		Recall(form, new WorkflowUpdateRequestProperties(), context);
	}

	private void Recall(IFormInternal form, WorkflowUpdateRequestProperties properties, IFormUpdateContext context)
	{
		WorkflowUpdateRequest updateRequest = new WorkflowUpdateRequest
		{
			Action = WorkflowUpdateRequestAction.Recall,
			WorkflowUpdateProperties = UpdatePropertiesFromForm(properties, context)
		};
		form.FireAndForgetRecallRequest(updateRequest);
	}

	/// <summary>
	/// Mutates and returns the caller's object. When there is no Recall control, ControlId keeps
	/// whatever value the caller set.
	/// </summary>
	private WorkflowUpdateRequestProperties UpdatePropertiesFromForm(WorkflowUpdateRequestProperties properties, IFormUpdateContext context)
	{
		WorkflowControl recallControlOrDefault = GetRecallControlOrDefault();
		if (recallControlOrDefault != null)
		{
			properties.ControlId = recallControlOrDefault.ControlId;
		}
		// Reads ServerWorkflowState without a null check, so it requires that state to be present.
		properties.CurrentStepId = Form.ServerWorkflowState.CurrentStepId;
		return properties;
	}

	private WorkflowControl GetRecallControlOrDefault()
	{
		// Takes the first Recall control; any null along the chain yields null.
		return Form?.ServerWorkflowState?.Controls?.FirstOrDefault((WorkflowControl x) => x.ControlType == WorkflowControlControlType.Recall);
	}
}
