/*
 * A pending transaction whose value type is the monitor-areas value and whose root is the
 * current-session service; all of its behavior comes from the generic base.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Transactions;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.MonitorAreas;

namespace Pelravel.Responder.Cad.Services.Internal.Models.MonitorAreas;

public class PendingMonitorAreasTransaction : BasePendingTransaction<ICadCurrentSessionInternal, IPendingMonitorAreasValue>, IPendingMonitorAreasTransaction
{
    public PendingMonitorAreasTransaction(ICadCurrentSessionInternal root) : base(root)
    {
    }
}
