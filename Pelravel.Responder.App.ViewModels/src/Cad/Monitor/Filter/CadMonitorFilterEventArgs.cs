/*
 * Event data telling listeners whether a filter change affects units, incidents or both.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;

public class CadMonitorFilterEventArgs(bool affectsUnits, bool affectsIncidents) : EventArgs
{
    public bool AffectsUnits { get; } = affectsUnits;
    public bool AffectsIncidents { get; } = affectsIncidents;
}
