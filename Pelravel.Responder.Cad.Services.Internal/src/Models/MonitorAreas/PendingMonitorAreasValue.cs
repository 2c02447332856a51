/*
 * A pending value that holds the union of monitored and coverage area keys as one set.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Internal.Models.Transactions;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.MonitorAreas;

namespace Pelravel.Responder.Cad.Services.Internal.Models.MonitorAreas;

public class PendingMonitorAreasValue : BasePendingTransactionValue<ICollection<string>>, IPendingMonitorAreasValue
{
    public PendingMonitorAreasValue(IReadOnlySet<string> monitorAreaKeys, IReadOnlySet<string> coverageArea) : base(GenerateMonitorAreas(monitorAreaKeys, coverageArea))
    {
    }
    
    private static HashSet<string> GenerateMonitorAreas(IReadOnlySet<string> monitorAreaKeys, IReadOnlySet<string> coverageArea)
    {
        // Copies the monitor keys, then adds the coverage keys, and a null coverage set adds
        // nothing. Example: {A, B} with {B, C} gives {A, B, C}.
        var generatedMonitorAreas = new HashSet<string>(monitorAreaKeys);
        generatedMonitorAreas.UnionWith(coverageArea ?? new HashSet<string>());
        return generatedMonitorAreas;
    }
}
