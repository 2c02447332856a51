/*
 * Review action for citations whose availability is the inverse of the capture-signature action:
 * it can run only while no signature is required. The flag is pushed in through UpdateReviewState,
 * which stores it, ignores the signature field and raises a post-update state change. Both actions
 * receive the same flag from one controller, so exactly one of them is runnable at a time.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Citation;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Citation
{
  public class CitationReviewAction : ReviewMagicModeWorkflowAction, ICitationReviewAction, ICitationReviewActionInternal
  {
    private bool _isSignatureRequired;

    public CitationReviewAction( IFormInfo formInfo )
      : base( formInfo )
    {
    }


    public bool IsSignatureRequired => _isSignatureRequired;

    /// <summary>
    /// The flag starts false, so review is allowed until the first update says otherwise.
    /// </summary>
    public override bool CanExecute() => !_isSignatureRequired;


    public void UpdateReviewState( ISignatureField signatureField, bool isSignatureRequired,
      IFormUpdateContext context )
    {
      _isSignatureRequired = isSignatureRequired;
      RaiseStateChangedPostUpdate( context );
    }
  }
}
