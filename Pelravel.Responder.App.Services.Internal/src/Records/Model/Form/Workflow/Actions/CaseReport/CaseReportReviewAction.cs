/*
 * Review action for case reports whose availability follows the victim receipt state pushed in by
 * the controller. Review is allowed when receipts are partly missing or none are missing, and
 * blocked when all are missing. UpdateState stores the state and raises a post-update state change
 * so the review control refreshes.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow.CaseReport;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.CaseReport
{
  public class CaseReportReviewAction : ReviewMagicModeWorkflowAction, ICaseReportReviewAction, ICaseReportActionInternal
  {
    private CaseReportReceiptState _formVictimReceiptState;


    public CaseReportReviewAction( IFormInfo formInfo )
      : base( formInfo )
    {
    }

    public override bool CanExecute() => IsReviewable;

    /// <summary>
    /// For example, NoneIssuable gives false, while ReceiptIssuingRequired and AllReceiptsIssued give true.
    /// </summary>
    private bool IsReviewable =>
      _formVictimReceiptState == CaseReportReceiptState.ReceiptIssuingRequired ||
      _formVictimReceiptState == CaseReportReceiptState.AllReceiptsIssued;


    public void UpdateState( CaseReportReceiptState state, IFormUpdateContext context )
    {
      _formVictimReceiptState = state;
      RaiseStateChangedPostUpdate( context );
    }
  }
}
