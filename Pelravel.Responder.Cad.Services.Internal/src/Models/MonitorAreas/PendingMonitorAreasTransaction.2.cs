using Pelravel.Responder.Cad.Services.Internal.Models.Transactions;
using Pelravel.Responder.Cad.Services.Models.MonitorAreas;
using Pelravel.Responder.Cad.Services.Models.Transaction;

namespace Pelravel.Responder.Cad.Services.Internal.Models.MonitorAreas;

/// <summary>
/// Transaction for monitor areas
/// </summary>
public class PendingMonitorAreasTransaction(ICadCurrentSessionInternal root) : BasePendingTransaction<ICadCurrentSessionInternal, IPendingMonitorAreasValue>(root), IPendingMonitorAreasTransaction
{
}
