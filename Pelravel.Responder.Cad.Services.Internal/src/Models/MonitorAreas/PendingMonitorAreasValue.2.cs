/*
 * Builds the value of a pending monitor-areas transaction as one deduplicated set of area keys. It
 * merges the explicit monitor area keys with the coverage area keys before handing the set to the
 * base value.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Internal.Models.Transactions;
using Pelravel.Responder.Cad.Services.Models.MonitorAreas;

namespace Pelravel.Responder.Cad.Services.Internal.Models.MonitorAreas;

/// <summary>
/// Value of a monitor areas transaction
/// </summary>
public class PendingMonitorAreasValue : BasePendingTransactionValue<ICollection<string>>, IPendingMonitorAreasValue
{
    public PendingMonitorAreasValue(IReadOnlySet<string>? monitorAreaKeys, IReadOnlySet<string>? coverageArea) :
        base(GenerateMonitorAreas(monitorAreaKeys, coverageArea))
    {
    }

    private static HashSet<string> GenerateMonitorAreas(IReadOnlySet<string>? monitorAreaKeys,
        IReadOnlySet<string>? coverageArea)
    {
        var areas = monitorAreaKeys != null ? new HashSet<string>(monitorAreaKeys) : new HashSet<string>();
        if (coverageArea != null)
        {
            // UnionWith drops duplicates, so keys {A,B} with coverage {B,C} give {A,B,C}. A null
            // input contributes nothing, and two nulls yield an empty set.
            areas.UnionWith(coverageArea);
        }
        return areas;
    }
}
