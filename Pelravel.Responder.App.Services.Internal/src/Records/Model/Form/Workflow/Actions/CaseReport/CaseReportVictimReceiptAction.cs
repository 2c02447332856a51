/*
 * Submit-button action for victim receipts that is enabled unless the pushed-in state says no
 * receipts are missing. The state changes only through UpdateState, which also raises a
 * post-update state change so the button refreshes within the same update context.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.Services.Records.Model.Workflow.CaseReport;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.CaseReport
{
  public class CaseReportVictimReceiptAction : UIFormAction, ICaseReportReceiptAction, ICaseReportActionInternal
  {
    public CaseReportVictimReceiptAction()
      : base( UIActionType.IssueVictimReceipt )
    {
    }

    public CaseReportReceiptState FormVictimReceiptState { get; private set; }

    public override bool CanExecute() => ExistsIssuedOrIssuableEntities;

    /// <summary>
    /// NoneIssuable and ReceiptIssuingRequired enable it and AllReceiptsIssued disables it. This is
    /// the reverse of review for AllReceiptsIssued, so with nothing missing only review is available.
    /// </summary>
    private bool ExistsIssuedOrIssuableEntities =>
      FormVictimReceiptState != CaseReportReceiptState.AllReceiptsIssued;

    public void UpdateState( CaseReportReceiptState state, IFormUpdateContext context )
    {
      FormVictimReceiptState = state;
      RaiseStateChangedPostUpdate( context );
    }
  }
}
