/*
 * Holds a unit's one assigned incident and its ordered stacked incidents, and rebuilds both whole
 * from a summary or details DTO. UpdateAssignments swaps the new lists in, and only while the unit
 * is the current unit does it queue post-update changes to the incidents' assigned and stacked
 * flags and the AssignmentsUpdated event. It then releases the references held by the replaced
 * entries. UpdateIsCurrentUnit pushes the current-unit state onto the entries already held. The
 * getters read the fields under the base class Lock, and StackedIncidents hands out a copy.
 */
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit
{
    /// <summary>
    /// Unit assigned incidents model.
    /// </summary>
    public class CadUnitAssignedIncidents : BaseUnitSubModel, ICadUnitAssignedIncidents
    {
        /// <summary>
        /// Handed to every CadUnitAssignedIncident built here, so each one can resolve its shared
        /// incident reference.
        /// </summary>
        private readonly ICadContextInternal _context;
        private CadUnitAssignedIncident _assignedIncident;
        /// <summary>
        /// Replaced as a whole on every update and never changed in place. The list position is the
        /// dispatch order given to SetStacked.
        /// </summary>
        private List<CadUnitAssignedIncident> _stackedIncidents;
        /// <summary>
        /// Starts false, so no incident flags are touched until UpdateIsCurrentUnit(true) is
        /// called.
        /// </summary>
        private bool _isCurrent;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="unit">Parent unit.</param>
        /// <param name="context">Service context.</param>
        public CadUnitAssignedIncidents(ICadUnitInternal unit, ICadContextInternal context)
            : base(unit)
        {
            _context = context;
            _stackedIncidents = new List<CadUnitAssignedIncident>();
        }

        /// <summary>
        /// Update the given DTO.
        /// </summary>
        /// <param name="summaryDto">DTO to update from.</param>
        /// <param name="updateContext">An instance of <see cref="ICadUpdateContext"/> from calling code.</param>
        public void UpdateFromSummary(UnitSummary summaryDto, ICadUpdateContext updateContext)
        {
            UpdateFromInfo(summaryDto.AssignedIncident, summaryDto.StackedIncidents, updateContext);
        }

        /// <summary>
        /// Update the given DTO.
        /// </summary>
        /// <param name="detailsDto">DTO to update from.</param>
        /// <param name="updateContext">An instance of <see cref="ICadUpdateContext"/> from calling code.</param>
        public void UpdateFromDetails(Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Unit detailsDto, ICadUpdateContext updateContext)
        {
            UpdateFromInfo(detailsDto.AssignedIncident, detailsDto.StackedIncidents, updateContext);
        }

        /// <summary>
        /// Both DTO paths end here. The new entries are built first, which means each one takes its
        /// incident reference before UpdateAssignments releases the old entries' references.
        /// </summary>
        private void UpdateFromInfo(IIncidentInfo assigned, IEnumerable<IIncidentInfo> stacked, ICadUpdateContext updateContext)
        {
            // A null or invalid assigned incident means no assignment. Invalid stacked entries are
            // dropped, so the ones that remain are numbered from 0 without gaps.
            var newAssignedIncident = assigned != null && assigned.IsValid ? new CadUnitAssignedIncident(Unit, assigned, _context) : null;
            var newStackedIncidents = stacked
                .ToNonNull()
                .Where(x => x.IsValid)
                .Select(dto => new CadUnitAssignedIncident(Unit, dto, _context))
                .ToList();

            UpdateAssignments(newAssignedIncident, newStackedIncidents, updateContext);
        }

        /// <inheritdoc />
        public void Depopulate(ICadUpdateContext updateContext)
        {
            // Passes an empty list rather than null, because UpdateAssignments and the getters
            // enumerate and count _stackedIncidents.
            UpdateAssignments(null, new List<CadUnitAssignedIncident>(), updateContext);
        }

        private void UpdateAssignments(
            CadUnitAssignedIncident newAssignedIncident,
            List<CadUnitAssignedIncident> newStackedIncidents,
            ICadUpdateContext updateContext)
        {
            // The old values are captured before the fields are overwritten, so the flags can
            // still be cleared on the entries being replaced.
            var isCurrent = _isCurrent;
            var oldAssignedIncident = _assignedIncident;
            var oldStackedIncidents = _stackedIncidents;

            _assignedIncident = newAssignedIncident;
            _stackedIncidents = newStackedIncidents;

            if (isCurrent)
            {
                // Worked example: old assigned A and stacked [B, C], new assigned B and stacked
                // [C, D]. A is marked not assigned and B not stacked, while C keeps its flag. Then
                // B is marked assigned, C is stacked with order 0 and D with order 1.
                oldAssignedIncident?.SetNotAssignedUnlessMatch(newAssignedIncident?.IncidentId, updateContext);

                // Collecting the new ids into a set first makes each Contains check in
                // SetNotStackedUnlessMatch a hash lookup.
                var newStackedIds = newStackedIncidents.Select(i => i.IncidentId).ToHashSet();
                foreach (var oldStackedIncident in oldStackedIncidents)
                {
                    oldStackedIncident.SetNotStackedUnlessMatch(newStackedIds, updateContext);
                }

                // The clears are queued before these sets, so they also run first when the
                // post-update actions run.
                newAssignedIncident?.SetAssigned(updateContext);
                for (int i = 0; i < newStackedIncidents.Count; i++)
                {
                    newStackedIncidents[i].SetStacked(true, i, updateContext);
                }

                // Only raised when the unit is current. Changes to a non-current unit replace the
                // lists without any event.
                updateContext.FireEventPostUpdate(AssignmentsUpdated, this);
            }

            // This runs whether or not the unit is current, so the references of replaced entries
            // are always released.
            oldAssignedIncident?.RemoveReference();
            foreach (var oldStackedIncident in oldStackedIncidents)
            {
                oldStackedIncident.RemoveReference();
            }
        }

        /// <summary>
        /// Update all the child incidents to reflect whether or not this unit is the current unit.
        /// </summary>
        /// <param name="isCurrent">If this unit is the current unit.</param>
        /// <param name="updateContext">An instance of <see cref="ICadUpdateContext"/> from calling code.</param>
        public void UpdateIsCurrentUnit(bool isCurrent, ICadUpdateContext updateContext)
        {
            // A call that does not change the state does nothing. Passing false clears both flags
            // on every held entry, and passing true sets them again, with each stacked entry's
            // order reset to its list index.
            if (_isCurrent != isCurrent)
            {
                _isCurrent = isCurrent;
                _assignedIncident?.SetAssigned(updateContext, isCurrent);
                for (int i = 0; i < _stackedIncidents.Count; i++)
                {
                    _stackedIncidents[i]?.SetStacked(isCurrent, i, updateContext);
                }
            }
        }

        /// <inheritdoc/>
        public ICadUnitAssignedIncident AssignedIncident
        {
            get
            {
                lock (Lock)
                {
                    return _assignedIncident;
                }
            }
        }

        /// <inheritdoc/>
        public IReadOnlyCollection<ICadUnitAssignedIncident> StackedIncidents
        {
            get
            {
                lock (Lock)
                {
                    // Returns a snapshot copy, so callers never hold the live list.
                    return _stackedIncidents.ToList();
                }
            }
        }

        /// <inheritdoc/>
        public IReadOnlyCollection<ICadUnitAssignedIncident> AllIncidents
        {
            get
            {
                lock (Lock)
                {
                    // Unlike HasAssignments, this leaves out entries whose incident did not
                    // resolve. The assigned entry, when present, goes at index 0 ahead of the
                    // stacked ones.
                    var incidents = _stackedIncidents.Where(x => x.Incident != null).ToList();

                    if (_assignedIncident?.Incident != null)
                    {
                        incidents.Insert(0, _assignedIncident);
                    }

                    return incidents;
                }
            }
        }

        /// <inheritdoc/>
        public bool HasAssignments()
        {
            lock (Lock)
            {
                // Counts entries even when their Incident is null, so this can be true while
                // AllIncidents is empty.
                return _assignedIncident != null || (_stackedIncidents != null && _stackedIncidents.Any());
            }
        }

        /// <inheritdoc />
        public bool IsAssignedWithCurrent()
        {
            var assignedIncident = AssignedIncident;
            // AssignedIncident is read once into a local, so the null checks and the
            // ContainsCurrentUnit call all use the same entry.
            return assignedIncident?.Incident?.AssignedUnits != null && assignedIncident.Incident.AssignedUnits.ContainsCurrentUnit();
        }

        /// <inheritdoc />
        public bool IsAssignedWithCurrentExcluding(string excludeIncidentId)
        {
            var assignedIncident = AssignedIncident;
            // Returns false when the assigned incident's id equals excludeIncidentId, even if the
            // current unit is among its assigned units.
            return assignedIncident?.Incident?.AssignedUnits != null && assignedIncident.IncidentId != excludeIncidentId && assignedIncident.Incident.AssignedUnits.ContainsCurrentUnit();
        }

        /// <inheritdoc />
        public bool ContainsText(string textFilter)
        {
            // Only the assigned incident is searched; stacked incidents never match the filter.
            return AssignedIncident?.ContainsText(textFilter) ?? false;
        }

        /// <summary>
        /// Event called when assignments are updated.
        /// </summary>
        public event EventHandler AssignmentsUpdated;
    }
}
