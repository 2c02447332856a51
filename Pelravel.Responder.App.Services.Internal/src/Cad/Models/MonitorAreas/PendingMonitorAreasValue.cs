/*
 * Builds the pending value for a monitor-area change as the union of the requested monitor areas
 * and the coverage areas.
 */
using Pelravel.Responder.App.Services.Cad.Models.MonitorAreas;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.MonitorAreas;

public class PendingMonitorAreasValue(IReadOnlySet<string> monitorAreaKeys, IReadOnlySet<string>? coverageArea)
    : BasePendingTransactionValue<ICollection<string>>(GenerateMonitorAreas(monitorAreaKeys, coverageArea)),
        IPendingMonitorAreasValue
{
    /// <summary>
    /// For monitor areas {A, B} and coverage areas {B, C} the result is {A, B, C}. A null coverage
    /// set leaves the monitor keys unchanged, and duplicates collapse because the result is a set.
    /// </summary>
    private static HashSet<string> GenerateMonitorAreas(IReadOnlySet<string> monitorAreaKeys,
        IReadOnlySet<string>? coverageArea)
    {
        HashSet<string> result = [..monitorAreaKeys];
        result.UnionWith(coverageArea ?? new HashSet<string>());
        return result;
    }
}
