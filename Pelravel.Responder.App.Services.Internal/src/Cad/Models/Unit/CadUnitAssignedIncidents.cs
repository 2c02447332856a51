/*
 * Keeps a unit's assigned incident and its ordered stacked incidents, rebuilt from either a
 * summary or a details DTO through one shared path. Each update replaces both with newly built
 * objects and numbers the stacked ones. Only while the unit is the current one does it move
 * incidents that dropped out to the similar relationship, re-tag the rest and raise
 * AssignmentsUpdated after the update. Toggling the current flag re-tags every held incident
 * without new data, and readers get copies taken under the base's lock.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitAssignedIncidents : BaseUnitSubModel, ICadUnitAssignedIncidents, IFilterable
{
    private readonly ICadContextInternal _context;

    private CadUnitAssignedIncident _assignedIncident;
    private List<CadUnitAssignedIncident> _stackedIncidents;
    /// <summary>
    /// Assigned incident first, then the stacked ones; when nothing is assigned it is the very same
    /// list object as _stackedIncidents.
    /// </summary>
    private List<CadUnitAssignedIncident> _allIncidents;
    /// <summary>
    /// Whether this unit is the current one; only then do data updates move incidents between
    /// relationships.
    /// </summary>
    private bool _isCurrent;

    public event EventHandler AssignmentsUpdated;

    public CadUnitAssignedIncidents(ICadUnitInternal unit, ICadContextInternal context) : base(unit)
    {
        _context = context;

        _stackedIncidents = new List<CadUnitAssignedIncident>();
        _allIncidents = new List<CadUnitAssignedIncident>();
    }

    public void UpdateFromSummary(UnitSummary summaryDto, ICadUpdateContext updateContext)
    {
        UpdateFromInfo(summaryDto.AssignedIncident, summaryDto.StackedIncidents, updateContext);
    }

    public void UpdateFromDetails(Core.GatewayClients.Generated.Streaming.Unit detailsDto, ICadUpdateContext updateContext)
    {
        UpdateFromInfo(detailsDto.AssignedIncident, detailsDto.StackedIncidents, updateContext);
    }

    private void UpdateFromInfo(IIncidentInfo assigned, IEnumerable<IIncidentInfo> stacked, ICadUpdateContext updateContext)
    {
        // An assignment that is null or not valid leaves no assigned incident.
        CadUnitAssignedIncident assignedIncident = assigned is { IsValid: true }
            ? new CadUnitAssignedIncident(this.Unit, assigned, _context) : null;

        // Invalid stacked entries are dropped before wrapping, so the list can be shorter than the
        // DTO's.
        List<CadUnitAssignedIncident> stackedIncidents = stacked.ToNonNull()
            .Where(x => x.IsValid)
            .Select(dto => new CadUnitAssignedIncident(this.Unit, dto, _context))
            .ToList();
        
        UpdateAssignments(assignedIncident, stackedIncidents, updateContext);
    }

    public void Depopulate(ICadUpdateContext updateContext)
    {
        UpdateAssignments(null, new List<CadUnitAssignedIncident>(), updateContext);
    }

    private void UpdateAssignments(CadUnitAssignedIncident newAssignedIncident,
        List<CadUnitAssignedIncident> newStackedIncidents, ICadUpdateContext updateContext)
    {
        bool isCurrent = _isCurrent;
        // The old list is kept so that removed incidents can be found and its objects released
        // once the new state is in place.
        List<CadUnitAssignedIncident> prevAllInc = _allIncidents;

        _assignedIncident = newAssignedIncident;
        _stackedIncidents = newStackedIncidents;

        _allIncidents = newAssignedIncident is not null
            ? [newAssignedIncident, ..newStackedIncidents]
            : newStackedIncidents;

        // Dispatch order follows position in the stacked list, so stacked A, B, C get 0, 1, 2, and
        // the assigned incident gets no number here.
        for (int i = 0; i < newStackedIncidents.Count; i++)
        {
            newStackedIncidents[i].DispatchOrder = i;
        }

        // Only notify the new updates if it's the current 
        if (isCurrent)
        {
            IEnumerable<string> prevIncidentIds = prevAllInc.Select(i => i.IncidentId);
            IEnumerable<string> newIncidentIds = _allIncidents.Select(i => i.IncidentId);
            // Incidents are compared by IncidentId rather than by object, because every update
            // builds new objects; with A assigned and B stacked before and only B assigned now,
            // the removed set is {A}, so only A's old object becomes a similar incident.
            HashSet<string> removedIncidentIds = prevIncidentIds.Except(newIncidentIds).ToHashSet();
            
            foreach (CadUnitAssignedIncident incident in prevAllInc.Where(i => removedIncidentIds.Contains(i.IncidentId)))
            {
                incident.SetRelationship(CadIncidentRelationship.Other, updateContext);
            }

            // This also raises AssignmentsUpdated, so a data update on a unit that is not current
            // raises no event.
            UpdateCurrentAssignments(updateContext);
        }

        // Every previous object is released, including those for incidents that are kept, because
        // the new state holds new objects for them.
        foreach (CadUnitAssignedIncident incident in prevAllInc)
        {
            incident.RemoveReference();
        }
    }

    public void UpdateIsCurrentUnit(bool isCurrent, ICadUpdateContext updateContext)
    {
        // Re-tagging and the event happen only when the flag actually changes.
        if (_isCurrent != isCurrent)
        {
            _isCurrent = isCurrent;
            UpdateCurrentAssignments(updateContext);
        }
    }

    // If unit is current we assume we have a unit and view model for these incidents.
    // Relationship updates are made on that unit only. Possible incidents that this update changes from being the current
    // assignment are converted so that they are a similar incident
    private void UpdateCurrentAssignments(ICadUpdateContext updateContext)
    {
        if (_isCurrent)
        {
            foreach (CadUnitAssignedIncident incident in _stackedIncidents)
            {
                incident.SetRelationship(CadIncidentRelationship.MyStacked, updateContext);
            }
            _assignedIncident?.SetRelationship(CadIncidentRelationship.MyCurrent, updateContext);
        }
        else
        {
            // Losing current status demotes every held incident, assigned and stacked alike, to
            // similar.
            foreach (CadUnitAssignedIncident incident in _allIncidents)
            {
                incident.SetRelationship(CadIncidentRelationship.Other, updateContext);
            }
        }

        updateContext.FireEventPostUpdate(AssignmentsUpdated, this);
    }
    
    public ICadUnitAssignedIncident AssignedIncident
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _assignedIncident;
            }
        }
    }

    public IReadOnlyCollection<ICadUnitAssignedIncident> StackedIncidents
    {
        get
        {
            using (Lock.EnterScope())
            {
                // Returns a copy, so callers can enumerate it after the lock is released while
                // updates swap the list.
                return _stackedIncidents.ToList();
            }
        }
    }

    public IReadOnlyCollection<ICadUnitAssignedIncident> AllIncidents
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _allIncidents.ToList();
            }
        }
    }

    public bool HasAssignments
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _allIncidents is { Count: > 0 };
            }
        }
    }

    public bool ContainsText(string textFilter)
    {
        // Text filtering looks only at the assigned incident, so with nothing assigned the unit
        // never matches.
        return AssignedIncident?.ContainsText(textFilter) ?? false;
    }
}
