/*
 * Unit sub filter with three map-icon toggles, all selected by default. The toggles cover units
 * assigned with the current user, units assigned elsewhere, and unassigned units. For each unit
 * these categories are mutually exclusive, and a unit is shown if its category is enabled. Toggle
 * changes are re-raised as unit-only filter changes.
 */
namespace Pelravel.Responder.Cad.ViewModels.MonitorFilter;

using Core.Mapping.ViewModels.Icons;
using Infrastructure.Util.Extensions;
using Properties;
using Services.Models.Unit;

public class SubFilterUnits : BaseCadMonitorFilter, ICadMonitorSubFilter, IFilterUnits
{
    public SubFilterUnits()
    {
        Filters = new Dictionary<string, SubFilterMapIconToggle>
        {
            [Resources.Cad_MonitorFilterAssignedWithMe] = CreateSubFilter(Resources.Cad_MonitorFilterAssignedWithMe, CommonMapIcons.UnitIcon(true)),
            [Resources.Cad_MonitorFilterOtherAssigned] = CreateSubFilter(Resources.Cad_MonitorFilterOtherAssigned, CommonMapIcons.UnitIcon(false)),
            [Resources.Cad_MonitorFilterUnassigned] = CreateSubFilter(Resources.Cad_MonitorFilterUnassigned, CommonMapIcons.UnitIcon(false))
        };
    }

    public Dictionary<string, SubFilterMapIconToggle> Filters { get; }

    public bool ShowUnit(ICadUnit unit)
    {
        var isAssignedUnitsEnabled = Filters[Resources.Cad_MonitorFilterAssignedWithMe].IsSelected;
        var isOtherUnitsEnabled = Filters[Resources.Cad_MonitorFilterOtherAssigned].IsSelected;
        var isUnassignedEnabled = Filters[Resources.Cad_MonitorFilterUnassigned].IsSelected;

        // The second and third conditions exclude this case and each other, so each unit falls
        // into exactly one category.
        if (isAssignedUnitsEnabled && unit.AssignedIncidents.IsAssignedWithCurrent())
        {
            return true;
        }

        // For example, a unit with assignments, none of them with the current user, is hidden when
        // only this toggle is unchecked.
        if (isOtherUnitsEnabled && !unit.AssignedIncidents.IsAssignedWithCurrent() && unit.AssignedIncidents.HasAssignments())
        {
            return true;
        }

        return isUnassignedEnabled && !unit.AssignedIncidents.HasAssignments();
    }

    public bool IsFilterModified()
    {
        return Filters.Values.Any(x => !x.IsSelected);
    }

    public void ResetFilter()
    {
        Filters.Values.ForEach(x => x.IsSelected = true);
    }

    private void SubFilterOnFilterChanged(object sender, CadMonitorFilterEventArgs e)
    {
        // Passing this sets AffectsUnits to true and AffectsIncidents to false, because this class
        // implements only IFilterUnits.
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
}
