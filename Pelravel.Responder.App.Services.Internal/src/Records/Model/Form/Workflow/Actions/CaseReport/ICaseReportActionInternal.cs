/*
 * Lets the services layer set a case report action's receipt state inside a form update.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow.CaseReport;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.CaseReport
{
    public interface ICaseReportActionInternal
    {
        void UpdateState(CaseReportReceiptState state, Core.DataModel.Services.Base.Form.Node.IFormUpdateContext context);
    }
}
