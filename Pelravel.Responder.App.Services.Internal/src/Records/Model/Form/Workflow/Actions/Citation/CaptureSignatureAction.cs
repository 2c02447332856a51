/*
 * Holds the signature field and a flag saying whether a signature is still needed, both pushed in
 * through UpdateReviewState. The inline action can run only while that flag is true. After both
 * values are stored, it raises a post-update state change so listeners re-check CanExecute in the
 * same update context.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Citation;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Citation
{
  public class CaptureSignatureAction : UIFormAction, ICaptureSignatureAction, ICitationReviewActionInternal
  {
    private bool _isSignatureRequired;
    private ISignatureField _signatureField;

    public CaptureSignatureAction()
      : base( UIActionType.CaptureSignature )
    {
    }


    public ISignatureField SignatureField => _signatureField;


    public bool IsSignatureRequired => _isSignatureRequired;

    public override bool CanExecute() => _isSignatureRequired;


    /// <summary>
    /// Both values are assigned before the state change is raised, so listeners see the new field
    /// and flag together. The field can be null when the caller has no signature field.
    /// </summary>
    public void UpdateReviewState( ISignatureField signatureField, bool isSignatureRequired,
      IFormUpdateContext context )
    {
      _signatureField = signatureField;
      _isSignatureRequired = isSignatureRequired;
      RaiseStateChangedPostUpdate( context );
    }
  }
}
