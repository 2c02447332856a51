/*
 * Binds the generic pending-transaction base to the current session as its root and to pending
 * monitor-area values, adding no behaviour of its own.
 */
using Pelravel.Responder.App.Services.Cad.Models.MonitorAreas;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.MonitorAreas;

public class PendingMonitorAreasTransaction(ICadCurrentSessionInternal root)
    : BasePendingTransaction<ICadCurrentSessionInternal, IPendingMonitorAreasValue>(root),
        IPendingMonitorAreasTransaction;
