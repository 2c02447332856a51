/*
 * Incident sub filter built from three map-icon toggles, all selected by default and keyed by
 * their resource labels. An incident is shown if any enabled category matches it. The categories
 * are: assigned to or stacked for the current user, an Active relationship, or a Pending
 * relationship. A change to any toggle is re-raised as an incident-only filter change.
 */
namespace Pelravel.Responder.Cad.ViewModels.MonitorFilter;

using Core.Mapping.ViewModels.Icons;
using Infrastructure.Util.Extensions;
using Properties;
using Services.Models.Incident;

public class SubFilterIncidents : BaseCadMonitorFilter, ICadMonitorSubFilter, IFilterIncidents
{
    public SubFilterIncidents()
    {
        // The dictionary initializer requires the three resource labels to differ, because equal
        // keys would make later entries overwrite earlier ones. ShowIncident looks up these same
        // keys.
        Filters = new Dictionary<string, SubFilterMapIconToggle>
        {
            [Resources.Cad_MonitorFilterMyIncident] = CreateSubFilter(Resources.Cad_MonitorFilterMyIncident, CommonMapIcons.IncidentIcon()),
            [Resources.Cad_MonitorFilterOtherActive] = CreateSubFilter(Resources.Cad_MonitorFilterOtherActive, CommonMapIcons.IncidentIcon()),
            [Resources.Cad_MonitorFilterPending] = CreateSubFilter(Resources.Cad_MonitorFilterPending, CommonMapIcons.IncidentIcon())
        };
    }

    public Dictionary<string, SubFilterMapIconToggle> Filters { get; }

    public bool ShowIncident(ICadIncident incident)
    {
        var isAssignedIncidentsEnabled = Filters[Resources.Cad_MonitorFilterMyIncident].IsSelected;
        var isActiveIncidentsEnabled = Filters[Resources.Cad_MonitorFilterOtherActive].IsSelected;
        var isWaitingIncidentsEnabled = Filters[Resources.Cad_MonitorFilterPending].IsSelected;

        // Categories are OR-ed. For example, an Active incident that is also assigned to the
        // current user stays visible when only "my incident" is selected.
        if (isAssignedIncidentsEnabled && (incident.IsAssignedToCurrent || incident.IsStackedForCurrent))
        {
            return true;
        }

        if (isActiveIncidentsEnabled && incident.Relationship == CadIncidentRelationship.Active)
        {
            return true;
        }

        return isWaitingIncidentsEnabled && incident.Relationship == CadIncidentRelationship.Pending;
    }

    private void SubFilterOnFilterChanged(object sender, CadMonitorFilterEventArgs e)
    {
        // The toggle raises false/false; passing this instead sets AffectsIncidents to true and
        // AffectsUnits to false, because this class implements only IFilterIncidents.
        RaiseFilterChanged(this);
    }

    private SubFilterMapIconToggle CreateSubFilter(string label, IMapIconDefinition icon)
    {
        var filter = new SubFilterMapIconToggle(label, icon);
        filter.FilterChanged += SubFilterOnFilterChanged;

        return filter;
    }

    private void DestroySubFilter(SubFilterMapIconToggle subFilter)
    {
        subFilter.FilterChanged -= SubFilterOnFilterChanged;
        subFilter.Destroy();
    }

    public override void Destroy()
    {
        base.Destroy();

        Filters.Values.ForEach(DestroySubFilter);
    }

    public bool IsFilterModified()
    {
        return Filters.Values.Any(x => !x.IsSelected);
    }

    public void ResetFilter()
    {
        // Each toggle that actually changes raises its own FilterChanged, so a reset can produce
        // up to three notifications.
        Filters.Values.ForEach(x => x.IsSelected = true);
    }
}
