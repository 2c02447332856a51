/*
 * Keeps two case-report actions in step with the victim receipt state of the form's report and
 * person entity workflows. While its state is active, it registers with the form's entity workflow
 * monitor for those two entities and unregisters when the state is left. It recalculates on
 * activation, on state entry, and on each workflow change notification. Every recalculation pushes
 * the same CaseReportReceiptState to both actions.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Dataset;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Model.Workflow.CaseReport;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.CaseReport;

public class CaseReportVictimReceiptController : BaseAutoExecWorkflowAction, IInternalEntityWorkflowChangeListener
{
    /// <summary>
    /// One shared array is used for registering, unregistering and querying, so all three cover the
    /// same entities.
    /// </summary>
    private static readonly MasterEntity[] s_entities = [MasterEntity.Report, MasterEntity.Person];

    private readonly ICaseReportActionInternal _victimReceiptAction;
    private readonly ICaseReportActionInternal _reviewAction;

    public CaseReportVictimReceiptController(ICaseReportActionInternal victimReceiptAction,
        ICaseReportActionInternal reviewAction)
    {
        _victimReceiptAction = victimReceiptAction;
        _reviewAction = reviewAction;
    }

    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);

        // Activation recalculates but does not register; listening starts only in OnStateEnter.
        RecalculateState(context);
    }

    public override void OnStateEnter(IFormUpdateContext context)
    {
        Form.InternalFormEntityWorkflowMonitor.RegisterInternalListener(this, s_entities);

        RecalculateState(context);
    }

    public override void OnStateLeave(IFormUpdateContext context)
    {
        // Uses the same entity list as registration, so both entities are released.
        Form.InternalFormEntityWorkflowMonitor.UnRegisterInternalListener(this, s_entities);
    }

    /// <summary>
    /// The entity argument is ignored; any change triggers a full recalculation across both
    /// entities.
    /// </summary>
    public void OnEntityWorkflowChanged(MasterEntity entity, IFormUpdateContext context)
    {
        RecalculateState(context);
    }

    private void RecalculateState(IFormUpdateContext context)
    {
        var monitoredEntityWorkflows = Form.InternalFormEntityWorkflowMonitor.GetMonitoredEntityWorkflows(s_entities);
        // Previous takes precedence over Current, and Current over neither. For example, report
        // Current and person Previous gives Checkout. If neither state appears, including when the
        // list is empty, the result is Empty.
        if (monitoredEntityWorkflows.Any(x => x.VictimReceipt.VictimReceiptState == VictimReceiptState.Previous))
        {
            UpdateState(CaseReportReceiptState.Checkout, context);
        }
        else if (monitoredEntityWorkflows.Any(x => x.VictimReceipt.VictimReceiptState == VictimReceiptState.Current))
        {
            UpdateState(CaseReportReceiptState.Populated, context);
        }
        else
        {
            UpdateState(CaseReportReceiptState.Empty, context);
        }
    }

    private void UpdateState(CaseReportReceiptState state, IFormUpdateContext context)
    {
        // The victim receipt action is updated before the review action, and both receive the same
        // state and context.
        _victimReceiptAction.UpdateState(state, context);
        _reviewAction.UpdateState(state, context);
    }
}
