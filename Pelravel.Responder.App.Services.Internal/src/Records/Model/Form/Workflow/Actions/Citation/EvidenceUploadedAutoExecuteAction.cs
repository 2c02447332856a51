/*
 * Sets the form's sent status to in progress once the form has an attachment spec and every
 * attachment is uploaded. A form without an attachment spec never triggers it.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Citation
{
  public class EvidenceUploadedAutoExecuteAction : BaseTriggerOnEditAutoExecuteWorkflowAction
  {
    protected override bool CanExecute( IFormUpdateContext context )
    {
      return Form.HasAttachmentSpec() && Form.AreAllAttachmentsUploaded();
    }

    protected override void Execute( IFormUpdateContext context )
    {
      Form.InternalFormMetaData.UpdateSentStatus( CurrentStateV3SentStatus.Queued, context );
    }
  }
}
