/*
 * Splits incidents into three categories, each with its own selectable toggle, and shows an
 * incident only when the toggle for its category is selected. The toggles are kept in a dictionary
 * keyed by their labels, and their change events are raised again from this object so listeners
 * see an incident-only change. The filter counts as modified while any toggle is cleared, and
 * reset selects them all again.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;

public class SubFilterIncidents : BaseCadMonitorFilter, ICadMonitorSubFilter, IFilterIncidents
{
    public SubFilterIncidents(ILogger<SubFilterIncidents> logger, IUiContext uiContext)
        : base(logger, uiContext)
    {
        // The labels double as keys, so the three resource strings must differ or the initializer
        // throws on the duplicate key.
        Filters = new()
        {
            {
                Resources.Cad_MonitorFilterMyIncident,
                CreateSubFilter(
                    Resources.Cad_MonitorFilterMyIncident,
                    CommonMapIcons.IncidentIcon(CommonMapIconSizes.SmallIconSize)
                )
            },
            {
                Resources.Cad_MonitorFilterOtherActive,
                CreateSubFilter(
                    Resources.Cad_MonitorFilterOtherActive,
                    CommonMapIcons.IncidentIcon(CommonMapIconSizes.SmallIconSize)
                )
            },
            {
                Resources.Cad_MonitorFilterPending,
                CreateSubFilter(
                    Resources.Cad_MonitorFilterPending,
                    CommonMapIcons.IncidentIcon(CommonMapIconSizes.SmallIconSize)
                )
            }
        };
    }

    public Dictionary<string, SubFilterMapIconToggle> Filters { get; }

    public bool ShowIncident(ICadIncident incident)
    {
        var showMyIncidents = Filters[Resources.Cad_MonitorFilterMyIncident].IsSelected;
        var showOtherActiveIncidents = Filters[Resources.Cad_MonitorFilterOtherActive].IsSelected;
        var showPendingIncidents = Filters[Resources.Cad_MonitorFilterPending].IsSelected;


        // The checks run in order: an incident that is mine and also has assigned units falls
        // under the first toggle only, and an incident with neither property falls under pending.
        var isMyIncident = incident.IsMyIncident;
        var isOtherActiveIncident = incident.AssignedUnits.HasAssignedUnits;

        if (isMyIncident) return showMyIncidents;
        if (isOtherActiveIncident) return showOtherActiveIncidents;

        return showPendingIncidents;
    }

    /// <summary>
    /// A toggle reports neither flag itself, so the change is raised again with this object, which
    /// reports incidents.
    /// </summary>
    private void SubFilterOnFilterChanged(object? sender, CadMonitorFilterEventArgs e)
    {
        RaiseFilterChanged(this);
    }

    private SubFilterMapIconToggle CreateSubFilter(string label, IMapIconDefinition icon)
    {
        var subFilter = new SubFilterMapIconToggle(
            _uiContext.LoggerFactory.CreateLogger<SubFilterMapIconToggle>(),
            _uiContext,
            label,
            icon
        );

        subFilter.FilterChanged += SubFilterOnFilterChanged;

        return subFilter;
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
        // Each toggle that changes raises its own FilterChanged, so a reset can produce up to
        // three notifications.
        Filters.Values.ForEach(x => x.IsSelected = true);
    }
}
