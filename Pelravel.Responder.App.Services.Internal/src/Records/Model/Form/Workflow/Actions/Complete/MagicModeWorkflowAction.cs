/*
 * Wraps another state-aware action and adds the completeness stage it stands for, together with
 * whether online validation applies. Both values are fixed at construction.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Complete;

public class MagicModeWorkflowAction : BaseWrappingFormAction, IMagicModeWorkflowAction, IFormActionWrapper, IFormAction
{
	public bool SupportsOnlineValidation { get; }

	public CompletenessStage CompletenessStage { get; }

	public MagicModeWorkflowAction(CompletenessStage completenessStage, IInternalStateAwareFormAction action, bool requiresOnlineValidation)
		: base(action)
	{
		CompletenessStage = completenessStage;
		// The constructor's requiresOnlineValidation argument is exposed under the name
		// SupportsOnlineValidation.
		SupportsOnlineValidation = requiresOnlineValidation;
	}
}
