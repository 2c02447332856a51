/*
 * Victim receipt action for case reports that can execute in every receipt state except Declined.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Records.Services.Model.Workflow.CaseReport;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.CaseReport;

public class CaseReportVictimReceiptAction : BaseCaseReportAction
{
    protected override bool CanExecute(IFormUpdateContext context)
    {
        return ExistsIssuedOrIssuableEntities;
    }

    /// <summary>
    /// Only Declined is excluded here, so a Declined receipt disables this action while it enables
    /// the review action.
    /// </summary>
    private bool ExistsIssuedOrIssuableEntities => FormVictimReceiptState != CaseReportReceiptState.Declined;

    public override CaseReportActionType CaseReportActionType => CaseReportActionType.VictimReceipt;
}
