using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Services.Model.Workflow.CaseReport;

public interface ICaseReportAction : IFormAction
{
    CaseReportReceiptState FormVictimReceiptState { get; }
    CaseReportActionType CaseReportActionType { get; }
}
