/*
 * Victim receipt status: all issued, issuing still required, or none issuable.
 */
namespace Pelravel.Responder.Records.Services.Model.Workflow.CaseReport;

public enum CaseReportReceiptState
{
    AllReceiptsIssued,
    ReceiptIssuingRequired,
    NoneIssuable
}
