/*
 * Marks a citation's sent status complete once its evidence is uploaded. The action runs only when
 * the form has an attachment spec and every attachment has been uploaded.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.Citation
{
    public class EvidenceUploadedAutoExecuteAction : BaseTriggerOnEditAutoExecuteWorkflowAction
    {
        protected override bool CanExecute(IFormUpdateContext context)
        {
            // A form with no attachment spec never qualifies, even though it has nothing left to
            // upload.
            return Form.HasAttachmentSpec() && Form.AreAllAttachmentsUploaded();
        }

        protected override void Execute(IFormUpdateContext context)
        {
            Form.InternalFormMetaData.UpdateSentStatus(CurrentStateSentStatus.IsComplete, context);
        }

        #region Constructors

        public EvidenceUploadedAutoExecuteAction()
        {
        }

        #endregion
    }
}
