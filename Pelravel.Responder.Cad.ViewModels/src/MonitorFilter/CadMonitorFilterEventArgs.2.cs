using System;

namespace Pelravel.Responder.Cad.ViewModels.MonitorFilter
{
    public class CadMonitorFilterEventArgs : EventArgs
    {
        public CadMonitorFilterEventArgs(bool affectsUnits, bool affectsIncidents)
        {
            AffectsUnits = affectsUnits;
            AffectsIncidents = affectsIncidents;
        }
        public bool AffectsUnits { get; }
        public bool AffectsIncidents { get; }
    }
}
