/*
 * Derives one case report receipt state from the entity workflows of people and organizations on
 * the form, and pushes it to the victim receipt action and the review action. It registers with
 * the form's entity workflow monitor on state enter and unregisters on state leave, so entity
 * changes recompute the state only while the workflow state is active. Activation and state entry
 * also recompute it directly.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Records.Model.Workflow.CaseReport;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.CaseReport
{
  public class CaseReportVictimReceiptController : BaseAutoExecWorkflowAction,
    IInternalEntityWorkflowChangeListener
  {
    /// <summary>
    /// The same array is passed to register, unregister and lookup, so the monitored entities stay
    /// consistent across all three.
    /// </summary>
    private static readonly MasterEntity[] s_entities =
    [
      MasterEntity.Person, MasterEntity.Organization
    ];

    private readonly ICaseReportActionInternal _victimReceiptAction;
    private readonly ICaseReportActionInternal _reviewAction;

    public CaseReportVictimReceiptController( ICaseReportActionInternal victimReceiptAction,
      ICaseReportActionInternal reviewAction )
    {
      _victimReceiptAction = victimReceiptAction;
      _reviewAction = reviewAction;
    }

    public override void Activate( IFormUpdateContext context )
    {
      base.Activate( context );
      RecalculateState( context );
    }

    public override void OnStateEnter( IFormUpdateContext context )
    {
      // Must be undone in OnStateLeave with the same entities, or the monitor keeps calling this
      // listener after the state is left.
      Form.InternalFormEntityWorkflowMonitor.RegisterInternalListener( this, s_entities );
      RecalculateState( context );
    }

    public override void OnStateLeave( IFormUpdateContext context )
    {
      Form.InternalFormEntityWorkflowMonitor.UnRegisterInternalListener( this, s_entities );
    }

    public void OnEntityWorkflowChanged( MasterEntity entity, IFormUpdateContext context )
    {
      RecalculateState( context );
    }

    private void RecalculateState( IFormUpdateContext context )
    {
      IReadOnlyList<IEntityWorkflow> workflows = Form
        .InternalFormEntityWorkflowMonitor
        .GetMonitoredEntityWorkflows( s_entities );

      // Precedence: any Invalid receipt gives NoneIssuable even if others are NotIssued; otherwise
      // any NotIssued gives ReceiptIssuingRequired; otherwise AllReceiptsIssued. For example, one
      // Invalid person and one NotIssued organization give NoneIssuable, and no monitored
      // workflows give AllReceiptsIssued.
      if( workflows.Any( x =>
        x.VictimReceipt.VictimReceiptState ==
        Pelravel.Responder.Core.DataModel.Services.Form.Entity.VictimReceiptState.Invalid ) )
      {
        UpdateState( CaseReportReceiptState.NoneIssuable, context );
      } else if( workflows.Any( x =>
                   x.VictimReceipt.VictimReceiptState ==
                   Pelravel.Responder.Core.DataModel.Services.Form.Entity.VictimReceiptState.NotIssued ) )
      {
        UpdateState( CaseReportReceiptState.ReceiptIssuingRequired, context );
      } else
      {
        UpdateState( CaseReportReceiptState.AllReceiptsIssued, context );
      }
    }

    private void UpdateState( CaseReportReceiptState state, IFormUpdateContext context )
    {
      // Both actions always receive the same state, with the receipt action updated before the
      // review action.
      _victimReceiptAction.UpdateState( state, context );
      _reviewAction.UpdateState( state, context );
    }
  }
}
