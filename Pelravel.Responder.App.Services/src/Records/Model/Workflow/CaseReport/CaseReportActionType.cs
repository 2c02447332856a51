/*
 * The two kinds of case report action: review and victim receipt.
 */
namespace Pelravel.Responder.App.Services.Records.Model.Workflow.CaseReport;

public enum CaseReportActionType
{
    Review,
    VictimReceipt
}
