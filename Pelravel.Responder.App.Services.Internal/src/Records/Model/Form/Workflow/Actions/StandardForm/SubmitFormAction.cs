/*
 * Submits a form under a submit spec fixed at construction. The action is available only while
 * neither Complete nor Submit is blocked and no online validation is pending. Execute submits with
 * null properties, while the public Submit overload passes caller properties inside Form.Edit.
 * Both paths pick Pending or Ready from the attachment spec, update the metadata from the submit
 * request, and then start attachment generation without waiting. HasWorkflowSubmissionStep tells
 * whether an extra submission step is needed, judged from the offline comment mode or from the
 * online server controls.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.StandardForm;

public class SubmitFormAction : BaseWorkflowAction, ISubmitWorkflowAction, IServerConfiguredWorkflowAction, IWorkflowAction, IFormAction
{
	public ISubmitSpec SubmitSpec { get; }

	/// <summary>
	/// True when either the offline or the online check finds a submission step.
	/// </summary>
	public bool HasWorkflowSubmissionStep
	{
		get
		{
			if (!HasOfflineWorkflowSubmissionStep)
			{
				return HasOnlineWorkflowSubmissionStep;
			}
			return true;
		}
	}

	private bool HasOfflineWorkflowSubmissionStep
	{
		get
		{
			// An offline spec needs a step only when its comment mode is Entry or Review; any
			// other mode, or a non-offline spec, gives false.
			if (SubmitSpec is OfflineSubmitSpec { Comment: CommentMode.Optional or CommentMode.Required })
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Requires an online spec and at least one server control with submission-step data. For
	/// example, an online spec with null Controls gives null, which compared with true gives false.
	/// </summary>
	private bool HasOnlineWorkflowSubmissionStep => SubmitSpec is OnlineSubmitSpec && Form.ServerWorkflowState?.Controls?.Any((WorkflowControl x) => x.HasDataForSubmissionStep()) == true;

	public SubmitFormAction(ISubmitSpec submitSpec)
		: base(WorkflowActionType.Submit)
	{
		SubmitSpec = submitSpec;
	}

	public override bool CanExecute()
	{
		// A block on either stage prevents submission, so Complete has to be unblocked as well as
		// Submit.
		if (!Form.BlockedStages.HasAnyFlag(CompletenessStage.Complete | CompletenessStage.Submit))
		{
			return !Form.OnlineValidationManager.IsPendingOnlineValidation;
		}
		return false;
	}

	/// <summary>
	/// Sealed so that subclasses cannot change the path Execute takes.
	/// </summary>
	protected sealed override void Execute(IFormInternal form, IFormUpdateContext context)
	{
		Submit(form, null, context);
	}

	public void Submit(WorkflowUpdateRequestProperties properties)
	{
		Form.Edit(delegate(IFormUpdateContext context)
		{
			Submit(Form, properties, context);
		});
	}

	/// <summary>
	/// Label of the first Submit control, or null when the server state or the control is missing.
	/// </summary>
	public string ServerLabel => Form?.ServerWorkflowState?.Controls?.FirstOrDefault((WorkflowControl x) => x.ControlType == WorkflowControlControlType.Submit)?.ControlLabel;

	private static void Submit(IFormInternal form, WorkflowUpdateRequestProperties properties, IFormUpdateContext context)
	{
		// Same rule as completing: Pending when there are attachments to generate, Ready
		// otherwise.
		CurrentStateV3SentStatus nextStatus = (form.HasAttachmentSpec() ? CurrentStateV3SentStatus.Unknown : CurrentStateV3SentStatus.Queued);
		SubmitForm(form, properties, context, nextStatus);
		form.FireAndForgetGenerateAttachments();
	}

	private static void SubmitForm(IFormInternal form, WorkflowUpdateRequestProperties properties, IFormUpdateContext context, CurrentStateV3SentStatus nextStatus)
	{
		// The properties may be null here when the call comes through Execute.
		form.InternalFormMetaData.UpdateFromSubmitRequest(properties, nextStatus, context);
	}
}
