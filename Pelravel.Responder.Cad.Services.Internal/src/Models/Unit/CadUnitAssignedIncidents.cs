/*
 * Holds the incident a unit is dispatched to plus the incidents stacked behind it, rebuilding them
 * from summary or detail DTOs and clearing them on Depopulate. Both update paths and Depopulate
 * funnel into UpdateAssignments, which swaps in freshly built models, numbers the stacked ones and
 * releases the old ones. The _isCurrent flag is changed only through UpdateIsCurrentUnit. Only
 * while it is true do incidents get the Dispatched or Stacked relationship, and AssignmentsUpdated
 * is only sent through UpdateCurrentAssignments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit
{
    /// <summary>
    /// The incidents assigned to this unit.
    /// </summary>
    public class CadUnitAssignedIncidents : BaseUnitSubModel, ICadUnitAssignedIncidents, IFilterable
    {
        private readonly ICadContextInternal _context;
        private CadUnitAssignedIncident _assignedIncident;
        private List<CadUnitAssignedIncident> _stackedIncidents;
        /// <summary>
        /// Holds the assigned incident followed by the stacked ones in order; with no assigned
        /// incident it is the very same list object as _stackedIncidents.
        /// </summary>
        private List<CadUnitAssignedIncident> _allIncidents;
        /// <summary>
        /// Decides which relationship every incident model receives; no code here sets it other
        /// than UpdateIsCurrentUnit.
        /// </summary>
        private bool _isCurrent;

        /// <inheritdoc />
        public event EventHandler AssignmentsUpdated;

        /// <summary>
        /// Create a new <see cref="CadUnitAssignedIncidents"/>.
        /// </summary>
        /// <param name="unit">The parent unit.</param>
        public CadUnitAssignedIncidents(ICadUnitInternal unit, ICadContextInternal context)
            : base(unit)
        {
            _context = context;
            _stackedIncidents = new List<CadUnitAssignedIncident>();
            _allIncidents = new List<CadUnitAssignedIncident>();
        }

        public void UpdateFromSummary(UnitSummary summaryDto, ICadUpdateContext updateContext)
        {
            UpdateFromInfo(summaryDto.AssignedIncident, summaryDto.StackedIncidents, updateContext);
        }

        public void UpdateFromDetails(Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Unit detailsDto, ICadUpdateContext updateContext)
        {
            UpdateFromInfo(detailsDto.AssignedIncident, detailsDto.StackedIncidents, updateContext);
        }

        private void UpdateFromInfo(IIncidentInfo assigned, IEnumerable<IIncidentInfo> stacked, ICadUpdateContext updateContext)
        {
            // An assigned DTO that is null or fails IsValid leaves the unit with no assigned
            // incident; stacked DTOs failing IsValid are dropped and the rest keep their order.
            CadUnitAssignedIncident newAssigned = assigned?.IsValid == true
                ? new CadUnitAssignedIncident(Unit, assigned, _context)
                : null;
            List<CadUnitAssignedIncident> newStacked = stacked.ToNonNull().Where(x => x.IsValid).Select(dto => new CadUnitAssignedIncident(Unit, dto, _context)).ToList();
            UpdateAssignments(newAssigned, newStacked, updateContext);
        }

        public void Depopulate(ICadUpdateContext updateContext)
        {
            UpdateAssignments(null, new List<CadUnitAssignedIncident>(), updateContext);
        }

        private void UpdateAssignments(CadUnitAssignedIncident newAssignedIncident, List<CadUnitAssignedIncident> newStackedIncidents, ICadUpdateContext updateContext)
        {
            // The old state is captured before the swap so dropped incidents can have their
            // relationship reset and the old models can be released afterwards.
            var oldIsCurrent = _isCurrent;
            var oldAllIncidents = _allIncidents;
            _assignedIncident = newAssignedIncident;
            _stackedIncidents = newStackedIncidents;
            _allIncidents = newAssignedIncident != null
                ? [newAssignedIncident, ..newStackedIncidents]
                : newStackedIncidents;
            // DispatchOrder counts from 0 over the stacked list only; the assigned incident never
            // gets one.
            for (var i = 0; i < newStackedIncidents.Count; i++)
            {
                newStackedIncidents[i].DispatchOrder = i;
            }

            // Incidents are matched by IncidentId because every update builds new model objects.
            // Example: old A assigned with B and C stacked, new B assigned with D stacked; the
            // removed set is {A, C}, so the old A and C models become NotAssigned, then B becomes
            // Dispatched and D becomes Stacked with DispatchOrder 0. When not current, nothing is
            // reset and no event is sent.
            if (oldIsCurrent)
            {
                // When current, we need to update our assignment models for dispatched incidents.
                var removedIncidentIds = oldAllIncidents.Select(i => i.IncidentId).Except(_allIncidents.Select(i => i.IncidentId)).ToHashSet();
                foreach (var remainingModel in oldAllIncidents.Where(i => removedIncidentIds.Contains(i.IncidentId)))
                {
                    remainingModel.SetRelationship(CadIncidentRelationship.NotAssigned, updateContext);
                }
                UpdateCurrentAssignments(updateContext);
            }

            // Every old model is released, including those whose incident is still assigned, since
            // new models have replaced them.
            foreach (var oldModel in oldAllIncidents)
            {
                oldModel.RemoveReference();
            }
        }

        public void UpdateIsCurrentUnit(bool isCurrent, ICadUpdateContext updateContext)
        {
            // An unchanged value returns at once, without touching relationships or sending
            // AssignmentsUpdated.
            if (_isCurrent == isCurrent) return;
            _isCurrent = isCurrent;
            UpdateCurrentAssignments(updateContext);
        }

        private void UpdateCurrentAssignments(ICadUpdateContext updateContext)
        {
            if (_isCurrent)
            {
                foreach (var stacked in _stackedIncidents)
                {
                    stacked.SetRelationship(CadIncidentRelationship.Stacked, updateContext);
                }
                _assignedIncident?.SetRelationship(CadIncidentRelationship.Dispatched, updateContext);
            }
            else
            {
                foreach (var incident in _allIncidents)
                {
                    incident.SetRelationship(CadIncidentRelationship.NotAssigned, updateContext);
                }
            }
            updateContext.FireEventPostUpdate(AssignmentsUpdated, this);
        }

        /// <inheritdoc />
        public ICadUnitAssignedIncident AssignedIncident
        {
            get { lock (Lock) { return _assignedIncident; } }
        }

        /// <inheritdoc />
        public IReadOnlyCollection<ICadUnitAssignedIncident> StackedIncidents
        {
            // Both list getters return copies taken under Lock, so callers can neither see nor
            // change the live lists.
            get { lock (Lock) { return _stackedIncidents.ToList(); } }
        }

        /// <inheritdoc />
        public IReadOnlyCollection<ICadUnitAssignedIncident> AllIncidents
        {
            get { lock (Lock) { return _allIncidents.ToList(); } }
        }

        /// <inheritdoc />
        public bool HasAssignments
        {
            get { lock (Lock) { return _allIncidents?.Count > 0; } }
        }

        /// <summary>
        /// Only the assigned incident is searched, so stacked incidents never make a unit match a
        /// text filter.
        /// </summary>
        public bool ContainsText(string textFilter)
        {
            return AssignedIncident?.ContainsText(textFilter) == true;
        }
    }
}
