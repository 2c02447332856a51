/*
 * Keeps the units assigned to one incident, keyed by call sign, and which of them is primary. The
 * summary feed and the details feed each build an updater that indexes the incoming units by call
 * sign, then both go through UpdateAssignments. That method diffs the old and new call sign sets
 * into removed, added and kept units, applies each, settles the primary unit and reports the three
 * sets in one AssignmentsChanged event. Entity changes of added units are relayed as
 * UnitStatusChanged, and the incident's current flag is pushed onto units as they are added,
 * removed or toggled.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadIncidentAssignedUnits : BaseIncidentSubModel, ICadIncidentAssignedUnits, IFilterable
{
    private readonly ICadContextInternal _context;

    /// <summary>
    /// The primary unit is stored here too, so HasAssignedUnits and AssignedUnits include it.
    /// </summary>
    private readonly Dictionary<string, CadIncidentAssignedUnit> _assignedUnitMap;
    private ICadIncidentAssignedUnit _primaryUnit;

    /// <summary>
    /// Last value given to UpdateIsCurrentIncident. Units being added or removed read it to set or
    /// clear their flag.
    /// </summary>
    private bool _isCurrent;

    #region Events

    public event EventHandler<CadAssignmentChangeEventArgs> AssignmentsChanged;
    public event EventHandler UnitStatusChanged;

    #endregion

    public CadIncidentAssignedUnits(ICadContextInternal context, ICadIncidentInternal parent) : base(parent)
    {
        _context = context;

        _assignedUnitMap = new Dictionary<string, CadIncidentAssignedUnit>();
    }

    public ICadIncidentAssignedUnit PrimaryUnit
    {
        get
        {
            lock (Lock)
            {
                return _primaryUnit;
            }
        }
    }

    private IReadOnlyCollection<CadIncidentAssignedUnit> AssignedUnitsInternal
    {
        get
        {
            lock (Lock)
            {
                return _assignedUnitMap.Values.ToList();
            }
        }
    }

    public IReadOnlyCollection<ICadIncidentAssignedUnit> AssignedUnits => AssignedUnitsInternal;

    public bool HasAssignedUnits
    {
        get
        {
            lock (Lock)
            {
                return _assignedUnitMap.Count > 0;
            }
        }
    }

    public bool ContainsText(string textFilter)
    {
        ICadIncidentAssignedUnit primaryUnit;
        IReadOnlyCollection<ICadIncidentAssignedUnit> assignedUnits;

        // Snapshots under the lock, then runs the per-unit matching outside it.
        lock (Lock)
        {
            primaryUnit = _primaryUnit;
            assignedUnits = _assignedUnitMap.Values.ToList();
        }

        return (primaryUnit != null && primaryUnit.ContainsText(textFilter)) || assignedUnits.ContainsAnyFilterText(textFilter);
    }

    public void UpdateFromSummary(IncidentSummary summaryDto, ICadUpdateContext updateContext)
    {
        // A missing list counts as empty, so every current unit is removed.
        var assignedUnits = summaryDto.AssignedUnits ?? [];
        var callSigns = assignedUnits.Select(unit => unit.CallSign).ToList();
        var updater = new UnitHandleUpdater(Incident, assignedUnits, _context, updateContext);

        UpdateAssignments(primaryUnit => primaryUnit.Update(summaryDto.PrimaryUnit, updateContext),
                          () => new CadIncidentAssignedUnit(Incident, summaryDto.PrimaryUnit, _context, updateContext),
                          callSigns, updater, summaryDto.PrimaryUnit?.Unithandle.CallSign, updateContext);
    }

    public void UpdateFromDetails(DispatchableIncident detailsDto, ICadUpdateContext updateContext)
    {
        var assignedUnits = detailsDto.AssignedUnits ?? new List<UnitFeed>();
        var callSigns = assignedUnits.Select(unit => unit.CallSign).ToList();
        var feedUpdater = new UnitFeedUpdater(Incident, assignedUnits, _context, updateContext);

        // Passing true keeps IsPrimary set, because a feed update defaults it to false.
        UpdateAssignments(primaryUnit => primaryUnit.Update(detailsDto.PrimaryUnit, updateContext, true),
                          () => new CadIncidentAssignedUnit(Incident, detailsDto.PrimaryUnit, _context, updateContext),
                          callSigns, feedUpdater, detailsDto.PrimaryUnit?.CallSign, updateContext);
    }

    private void UpdateAssignments(Action<CadIncidentAssignedUnit> updatePrimaryUnit, Func<CadIncidentAssignedUnit> createPrimaryUnit, 
                                   ICollection<string> newCallSigns, ICadAssignedUnitUpdater updater, string primaryUnitCallSign, ICadUpdateContext updateContext)
    {
        var existingCallSigns = _assignedUnitMap.Keys;
        // Except and Intersect are set operations. Example: existing {A, B} and new {B, C} give
        // removed {A}, added {C} and updated {B}.
        var removedCallSigns = existingCallSigns.Except(newCallSigns).Where(callSign => callSign != primaryUnitCallSign).ToList();

        var addedCallSigns = newCallSigns.Except(existingCallSigns).ToList();
        var updatedCallSigns = existingCallSigns.Intersect(newCallSigns).ToList();

        //build change sets
        var removedUnits = removedCallSigns.Select(callSign => new KeyValuePair<string, ICadIncidentAssignedUnit>(callSign, RemoveUnitUnsafe(callSign, updateContext))).ToList();
        // Removals run before additions. ToList runs each lambda now, so the map edits happen here
        // and not later when a listener reads the sets.
        var addedUnits = addedCallSigns.Select(x => new KeyValuePair<string, ICadIncidentAssignedUnit>(x, AddNewUnitUnsafe(x, updater, updateContext))).ToList();

        //update assignments
        updatedCallSigns.ForEach(callSign => updater.UpdateAssignedUnit(_assignedUnitMap[callSign]));
        // These are the kept units just refreshed from the incoming data; the same instances form
        // the event's current set.
        var currentUnits = updatedCallSigns.Select(callSign => new KeyValuePair<string, ICadIncidentAssignedUnit>(callSign, _assignedUnitMap[callSign])).ToList();

        //update primary unit and fire event
        if (primaryUnitCallSign != null)
        {
            // The primary is updated after the updater pass, so its IsPrimary ends true even
            // though the generic update reset it. If its call sign was not among the assigned
            // units, it is created and put straight into the map. It then appears in no change set
            // of this event, gets the same subscription and current flag that AddNewUnitUnsafe
            // gives, and is kept while it stays primary.
            if (!_assignedUnitMap.TryGetValue(primaryUnitCallSign, out var primaryUnit))
            {
                primaryUnit = createPrimaryUnit();
                if (_isCurrent)
                {
                    primaryUnit.SetIsAssignedWithCurrent(true, updateContext);
                }
                primaryUnit.ReferenceContentChanged += OnReferenceContentChanged;
                _assignedUnitMap[primaryUnitCallSign] = primaryUnit;
            }

            updatePrimaryUnit(primaryUnit);
            _primaryUnit = primaryUnit;
        }
        else
        {
            // Clears only the reference; the unit itself stays only if it was listed among the
            // assigned units.
            _primaryUnit = null;
        }

        updateContext.FireEventPostUpdate(AssignmentsChanged, this, new CadAssignmentChangeEventArgs(removedUnits, addedUnits, currentUnits));
    }

    public void UpdateIsCurrentIncident(bool isCurrent, ICadUpdateContext updateContext)
    {
        // Acts only on a change, so repeating the same value leaves the units alone.
        if (_isCurrent != isCurrent)
        {
            _isCurrent = isCurrent;
            AssignedUnitsInternal.ForEach(a => a.SetIsAssignedWithCurrent(_isCurrent, updateContext));
        }
    }

    #region Depopulation (Update Managment)

    public void Depopulate(ICadUpdateContext updateContext)
    {
        // Uses the same removal path as a diff, so each unit's reference is released.
        AssignedUnitsInternal.ForEach(x => RemoveUnitUnsafe(x.CallSign, updateContext));
        _primaryUnit = null;
    }

    #endregion

    #region Assigned Unit Actions

    private CadIncidentAssignedUnit AddNewUnitUnsafe(string callSign, ICadAssignedUnitUpdater updater, ICadUpdateContext updateContext)
    {
        var newUnit = updater.CreateAssignedUnit(callSign);

        if (_isCurrent) //We need to update the assigned/current state as the incident may already be marked as current
        {
            newUnit.SetIsAssignedWithCurrent(true, updateContext);
        }

        // Subscribed before insertion, so units added this way relay entity changes as
        // UnitStatusChanged.
        newUnit.ReferenceContentChanged += OnReferenceContentChanged;
        _assignedUnitMap.Add(callSign, newUnit);

        return newUnit;
    }


    private CadIncidentAssignedUnit RemoveUnitUnsafe(string callSign, ICadUpdateContext updateContext)
    {
        // The indexer throws if the call sign is absent; callers pass only keys taken from the
        // map.
        var unit = _assignedUnitMap[callSign];

        if (_isCurrent)
        {
            unit.SetIsAssignedWithCurrent(false, updateContext);
        }

        unit.ReferenceContentChanged -= OnReferenceContentChanged;
        // Released before the entry leaves the map, so the returned unit no longer receives entity
        // changes but can still be read in the change set.
        unit.RemoveReference();
        _assignedUnitMap.Remove(callSign);

        return unit;
    }

    #endregion

    #region Event Handlers

    private void OnReferenceContentChanged(object sender, EventArgs e)
    {
        // Passes on the assignment as sender, so listeners can tell which unit changed.
        UnitStatusChanged?.Invoke(sender, EventArgs.Empty);
    }

    #endregion

    #region Sub Classes

    /// <summary>
    /// Lets UpdateAssignments create and refresh units without knowing which feed shape is behind
    /// them.
    /// </summary>
    private interface ICadAssignedUnitUpdater
    {
        CadIncidentAssignedUnit CreateAssignedUnit(string callSign);
        void UpdateAssignedUnit(CadIncidentAssignedUnit assignedUnit);
    }

    private class UnitFeedUpdater : ICadAssignedUnitUpdater
    {
        private readonly Dictionary<string, UnitFeed> _unitFeedMap = new();
        private readonly ICadIncidentInternal _parent;
        private readonly ICadContextInternal _context;
        private readonly ICadUpdateContext _updateContext;

        public UnitFeedUpdater(ICadIncidentInternal parent, ICollection<UnitFeed> unitFeed, ICadContextInternal context, ICadUpdateContext updateContext)
        {
            _parent = parent;
            _context = context;
            _updateContext = updateContext;

            // Dictionary.Add throws on a duplicate call sign, and a null list leaves the map
            // empty.
            unitFeed?.ForEach(feed => _unitFeedMap.Add(feed.CallSign, feed));
        }

        public CadIncidentAssignedUnit CreateAssignedUnit(string callSign)
        {
            return new CadIncidentAssignedUnit(_parent, _unitFeedMap[callSign], _context, _updateContext);
        }

        public void UpdateAssignedUnit(CadIncidentAssignedUnit assignedUnit)
        {
            // Looks up by the unit's current call sign, which matches because the updated call
            // signs come from the same list.
            assignedUnit.Update(_unitFeedMap[assignedUnit.CallSign], _updateContext);
        }
    }

    private class UnitHandleUpdater : ICadAssignedUnitUpdater
    {
        private readonly Dictionary<string, UnitHandle_2> _unitHandleMap = new();
        private readonly ICadIncidentInternal _parent;
        private readonly ICadContextInternal _context;
        private readonly ICadUpdateContext _updateContext;

        public UnitHandleUpdater(ICadIncidentInternal parent, ICollection<UnitHandle_2> unitHandles, ICadContextInternal context, ICadUpdateContext updateContext)
        {
            _parent = parent;
            _context = context;
            _updateContext = updateContext;

            // Same indexing as UnitFeedUpdater, over the summary handles.
            unitHandles?.ForEach(feed => _unitHandleMap.Add(feed.CallSign, feed));
        }

        public CadIncidentAssignedUnit CreateAssignedUnit(string callSign)
        {
            return new CadIncidentAssignedUnit(_parent, _unitHandleMap[callSign], _context, _updateContext);
        }

        public void UpdateAssignedUnit(CadIncidentAssignedUnit assignedUnit)
        {
            assignedUnit.Update(_unitHandleMap[assignedUnit.CallSign], _updateContext);
        }
    }

    #endregion
}
