/*
 * Adds one internal call to a case report form action, which sets its receipt state within a form
 * update context.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow.CaseReport;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.CaseReport
{
    public interface ICaseReportActionInternal : ICaseReportAction, IFormAction
    {
        void UpdateState(CaseReportReceiptState state, IFormUpdateContext context);
    }
}
