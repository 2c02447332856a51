/*
 * Updates a citation review action from a signature field and whether a signature is required,
 * within a form update.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Citation
{
    public interface ICitationReviewActionInternal
    {
        void UpdateReviewState(ISignatureField signatureField, bool isSignatureRequired, IFormUpdateContext context);
    }
}
