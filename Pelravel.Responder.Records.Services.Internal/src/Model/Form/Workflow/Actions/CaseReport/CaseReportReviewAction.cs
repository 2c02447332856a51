/*
 * Review action for case reports that can execute only while the receipt state set through
 * UpdateState is Sent or Declined.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Records.Services.Model.Workflow.CaseReport;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.CaseReport;

public class CaseReportReviewAction: BaseCaseReportAction
{
    protected override bool CanExecute(IFormUpdateContext context)
    {
        return IsReviewable; 
    }
    
    
    /// <summary>
    /// Any other receipt state blocks review.
    /// </summary>
    private bool IsReviewable =>
        FormVictimReceiptState == CaseReportReceiptState.Sent
        || FormVictimReceiptState == CaseReportReceiptState.Declined;
    
    public override CaseReportActionType CaseReportActionType => CaseReportActionType.Review;
 }
