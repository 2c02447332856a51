/*
 * Holds the latest victim receipt state for a case report action and lets each subclass name its
 * action type. UpdateState stores the new state first and only then calls
 * RaiseStateChangedPostUpdate with the context, so handlers reached from that call read the new
 * value.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.App.Services.Records.Model.Workflow.CaseReport;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.CaseReport;

public abstract class BaseCaseReportAction : BaseFormAction, ICaseReportActionInternal
{
    public CaseReportReceiptState FormVictimReceiptState { get; private set; }

    public abstract CaseReportActionType CaseReportActionType { get; }

    public void UpdateState(CaseReportReceiptState state, IFormUpdateContext context)
    {
        FormVictimReceiptState = state;
        RaiseStateChangedPostUpdate(context);
    }
}
