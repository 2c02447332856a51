/*
 * Lets a case report receipt action report whether its form's victim receipts are all issued,
 * still need issuing, or cannot be issued at all.
 */
using Pelravel.Responder.App.Services.Records.Model.FormAction;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow.CaseReport;

public enum CaseReportReceiptState
{
    AllReceiptsIssued,
    ReceiptIssuingRequired,
    NoneIssuable,
}

public interface ICaseReportReceiptAction : IFormAction
{
    CaseReportReceiptState FormVictimReceiptState { get; }
}
