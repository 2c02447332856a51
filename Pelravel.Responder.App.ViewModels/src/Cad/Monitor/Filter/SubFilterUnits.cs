/*
 * Decides which monitored units are visible using three toggles, one per assignment category.
 * Every unit falls into exactly one category, tested in this order: assigned with the current
 * user, assigned elsewhere, or unassigned. A change on any toggle is passed on as this filter's
 * own filter-changed notification, so listeners can run ShowUnit again. The filter counts as
 * modified while any toggle is off, and ResetFilter switches all of them back on. Destroy unhooks
 * each toggle and destroys it.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter
{
    public class SubFilterUnits : BaseCadMonitorFilter, ICadMonitorSubFilter, IFilterUnits
    {
        public SubFilterUnits(ILogger<SubFilterUnits> logger, IUiContext uiContext) : base(logger, uiContext)
        {
            // The resource strings are both the dictionary keys and the toggle labels, and
            // ShowUnit looks the toggles up by the same strings. The initializer throws
            // ArgumentException if two of these resources resolve to the same text. Only the first
            // toggle passes true to UnitIcon.
            Filters = new Dictionary<string, SubFilterMapIconToggle>
            {
                {Resources.Cad_MonitorFilterAssignedWithMe, CreateSubFilter(Resources.Cad_MonitorFilterAssignedWithMe, CommonMapIcons.UnitIcon(true))},
                {Resources.Cad_MonitorFilterOtherAssigned, CreateSubFilter(Resources.Cad_MonitorFilterOtherAssigned, CommonMapIcons.UnitIcon(false))},
                {Resources.Cad_MonitorFilterUnassigned, CreateSubFilter(Resources.Cad_MonitorFilterUnassigned, CommonMapIcons.UnitIcon(false))}
            };
        }

        public Dictionary<string, SubFilterMapIconToggle> Filters { get; }

        public bool ShowUnit(ICadUnit unit)
        {
            var assignedWithMeSelected = Filters[Resources.Cad_MonitorFilterAssignedWithMe].IsSelected;
            var otherAssignedSelected = Filters[Resources.Cad_MonitorFilterOtherAssigned].IsSelected;
            var unassignedSelected = Filters[Resources.Cad_MonitorFilterUnassigned].IsSelected;

            var isAssigned = unit.IsAssignedWithCurrent;
            var hasAssigned = unit.AssignedIncidents.HasAssignments;
            // The order of these checks matters, because a unit assigned with the current user
            // also has assignments. Example: with "assigned with me" off and "other assigned" on,
            // such a unit is hidden, since the first branch returns before hasAssigned is checked.
            if (isAssigned)
            {
                return assignedWithMeSelected;
            }

            if (hasAssigned)
            {
                return otherAssignedSelected;
            }

            return unassignedSelected;
        }

        /// <inheritdoc />
        public bool IsFilterModified()
        {
            // The default state is every toggle selected, so a single deselected toggle is enough
            // to report a modified filter.
            return Filters.Values.Any(x => !x.IsSelected);
        }

        /// <inheritdoc />
        public void ResetFilter()
        {
            Filters.Values.ForEach(x => x.IsSelected = true);
        }

        /// <summary>
        /// The event args from the toggle are dropped, and the change is raised with this composite
        /// filter as the source.
        /// </summary>
        private void SubFilterOnFilterChanged(object sender, CadMonitorFilterEventArgs e)
        {
            RaiseFilterChanged(this);
        }

        private SubFilterMapIconToggle CreateSubFilter(string label, IMapIconDefinition icon)
        {
            var subFilter = new SubFilterMapIconToggle(_uiContext.LoggerFactory.CreateLogger<SubFilterMapIconToggle>(), _uiContext, label, icon);
            // This handler is removed again in DestroySubFilter, so each toggle has exactly one
            // subscription for its lifetime.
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
            // Each toggle is unhooked before it is destroyed, so a toggle being destroyed cannot
            // raise a change through this filter.
            Filters.Values.ForEach(DestroySubFilter);
        }
    }
}
