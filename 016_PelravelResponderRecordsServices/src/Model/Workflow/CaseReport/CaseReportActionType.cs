namespace Pelravel.Responder.Records.Services.Model.Workflow.CaseReport;

public enum CaseReportActionType
{
    Review,
    VictimReceipt
}
