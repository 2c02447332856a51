/*
 * Wrapped UI workflow action that also carries a completeness stage fixed at construction, while
 * all lifecycle behavior comes from the wrapper.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;

public class MagicModeWorkflowAction : WrappedUIWorkflowAction, IMagicModeWorkflowAction
{
    public MagicModeWorkflowAction(
        CompletenessStage completenessStage,
        IInternalStateAwareFormAction action
    ) : base(action)
    {
        CompletenessStage = completenessStage;
    }

    public CompletenessStage CompletenessStage { get; }
}
