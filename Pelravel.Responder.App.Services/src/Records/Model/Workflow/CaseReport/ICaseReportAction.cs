/*
 * A form action that also carries its case report action kind and the victim receipt state of the
 * form.
 */
using Pelravel.Responder.App.Services.Records.Model.FormAction;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow.CaseReport;

public interface ICaseReportAction : IFormAction
{
    CaseReportReceiptState FormVictimReceiptState { get; }
    CaseReportActionType CaseReportActionType { get; }
}
