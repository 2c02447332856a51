/*
 * Wraps another state-aware form action and tags it with the completeness stage it belongs to. All
 * other behaviour is left to the wrapping base.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.Complete
{
    public class MagicModeWorkflowAction : BaseWrappingFormAction, IMagicModeWorkflowAction
    {
        public MagicModeWorkflowAction(
            CompletenessStage completenessStage,
            IInternalStateAwareFormAction action) : base(action)
        {
            this.CompletenessStage = completenessStage;
        }

        /// <summary>
        /// Fixed at construction and never changed afterwards.
        /// </summary>
        public CompletenessStage CompletenessStage { get; }
    }
}
