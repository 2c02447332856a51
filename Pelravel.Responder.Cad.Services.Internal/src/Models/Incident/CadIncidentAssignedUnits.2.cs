/*
 * Keeps the units assigned to one incident, keyed by call sign, plus a reference to the primary
 * unit, which is stored in the same map. The summary and details feeds each wrap their incoming
 * units in an updater indexed by call sign and pass it to UpdateAssignments. That method diffs the
 * old and new call signs, removes, adds and refreshes units, and settles the primary. It then
 * schedules flag refreshes and an AssignmentsChanged event to run after the update. Current-unit
 * checks work on a snapshot taken under Lock, and units added through the diff relay entity
 * changes as UnitStatusChanged.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Unit;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadIncidentAssignedUnits : BaseIncidentSubModel, ICadIncidentAssignedUnits, IFilterable
{    
    private readonly ICadContextInternal _context;
    /// <summary>
    /// Holds every assigned unit including the primary, so AssignedUnits and HasAssignedUnits count
    /// it.
    /// </summary>
    private readonly Dictionary<string, CadIncidentAssignedUnit> _assignedUnitMap;

    private ICadIncidentAssignedUnit _primaryUnit;

    public event EventHandler<CadAssignmentChangeEventArgs> AssignmentsChanged;
    public event EventHandler UnitStatusChanged;

    public CadIncidentAssignedUnits(ICadContextInternal context, ICadIncidentInternal parent) : base(parent)
    {
        _context = context;
        _assignedUnitMap = new();
    }

    public ICadIncidentAssignedUnit PrimaryUnit {
        get {
            lock (Lock)
                return _primaryUnit;
        }
    }

    public IReadOnlyCollection<ICadIncidentAssignedUnit> AssignedUnits
    {
        get 
        {
            // Returns a copy, so callers can enumerate it while the map changes.
            lock (Lock)
                return _assignedUnitMap.Values.ToList();
        }
    }

    public bool HasAssignedUnits
    {
        get 
        {
            lock (Lock)
                return _assignedUnitMap.Count > 0;
        }
    }

    public bool ContainsCurrentUnit()
    {
        return TryGetCurrentUnit(out _);
    }

    public bool IsAssignedToCurrentUnit()
    {
        // True only when this is the current unit's active incident; if this incident is only
        // stacked on that unit, this gives false and IsStackedToCurrentUnit gives true.
        return TryGetCurrentUnit(out ICadIncidentAssignedUnit currentUnit) && currentUnit.Unit.AssignedIncidents.AssignedIncident?.IncidentId == this.Incident.IncidentId;
    }

    public bool IsStackedToCurrentUnit()
    {
        return TryGetCurrentUnit(out ICadIncidentAssignedUnit currentUnit) && currentUnit.Unit.AssignedIncidents.StackedIncidents.Any(x => x.IncidentId == this.Incident.IncidentId);
    }

    public bool ContainsText(string textFilter)
    {
        ICadIncidentAssignedUnit primaryUnit;
        IReadOnlyCollection<ICadIncidentAssignedUnit> values;
        lock (Lock)
        {
            primaryUnit = _primaryUnit;
            values = _assignedUnitMap.Values.ToList();
        }
        
        // Matching runs on the snapshot outside the lock; the primary is tested first and is also
        // among the values.
        return primaryUnit?.ContainsText(textFilter) == true || FilterUtil.ContainsAnyFilterText(values, textFilter);
    }

    public void UpdateFromSummary(IncidentSummary summaryDto, ICadUpdateContext updateContext)
    {
        // A missing list counts as empty, so every unit except the primary is removed.
        ICollection<UnitHandle_2> updatedUnits = summaryDto.AssignedUnits ?? new List<UnitHandle_2>();
        ICollection<string> newCallSigns = updatedUnits.Select(unit => unit.CallSign).ToList();
        var updater = new UnitHandleUpdater(Incident, updatedUnits, _context, updateContext);
        UpdateAssignments(primaryUnit => primaryUnit.Update(summaryDto.PrimaryUnit, updateContext),
            () => new CadIncidentAssignedUnit(Incident, summaryDto.PrimaryUnit, _context, updateContext),
            newCallSigns, updater, summaryDto.PrimaryUnit?.Unithandle.CallSign, updateContext);
    }

    public void UpdateFromDetails(DispatchableIncident detailsDto, ICadUpdateContext updateContext)
    {
        ICollection<UnitFeed> updatedUnits = detailsDto.AssignedUnits ?? new List<UnitFeed>();
        ICollection<string> newCallSigns = updatedUnits.Select(unit => unit.CallSign).ToList();
        var updater = new UnitFeedUpdater(Incident, updatedUnits, _context, updateContext);        
        // Unlike the summary path, the primary refresh here passes an extra true.
        UpdateAssignments(primaryUnit => primaryUnit.Update(detailsDto.PrimaryUnit, updateContext, true),
            () => new CadIncidentAssignedUnit(Incident, detailsDto.PrimaryUnit, _context, updateContext),
            newCallSigns, updater, detailsDto.PrimaryUnit?.CallSign, updateContext);
    }

    public void RefreshAssigned(ICadUpdateContext updateContext)
    {
        // Computed once, so every unit gets the same value even though each assignment is
        // deferred.
        var containsCurrent = ContainsCurrentUnit();
        if (PrimaryUnit != null) UpdateUnitIsAssignedWithCurrent(PrimaryUnit, containsCurrent, updateContext);
        AssignedUnits.ForEach(x => UpdateUnitIsAssignedWithCurrent(x, containsCurrent, updateContext));
    }

    private static void UpdateUnitIsAssignedWithCurrent(ICadIncidentAssignedUnit unit, bool containsCurrent, ICadUpdateContext updateContext)
    {
        // Deferred until after the update, and units with no resolved Unit are skipped.
        updateContext.RunActionPostUpdate(() =>
        {
            if (unit.Unit != null)
                unit.Unit.IsAssignedWithCurrent = containsCurrent;
        });
    }

    public void Depopulate(ICadUpdateContext updateContext)
    {
        // Releases each unit through the same removal path as a diff, then clears the primary
        // reference.
        _assignedUnitMap.Values.ForEach(x => RemoveUnitUnsafe(x.CallSign));
        _primaryUnit = null;
    }

    private bool TryGetCurrentUnit(out ICadIncidentAssignedUnit currentUnit)
    {
        ICadIncidentAssignedUnit primaryUnit;
        IReadOnlyCollection<ICadIncidentAssignedUnit> values;
        lock (Lock)
        {
            primaryUnit = _primaryUnit;
            values = _assignedUnitMap.Values.ToList();
        }

        // The primary is checked first, then the other units in map order; the first current one
        // is returned.
        currentUnit = primaryUnit.IsUnitCurrent() ? primaryUnit : values.FirstOrDefault(x => x.IsUnitCurrent());
        return currentUnit != null;
    }

    private void RefreshRemovedUnits(IList<ICadUnit> removedUnits)
    {
        foreach (var unit in removedUnits)
        {
            if (unit == null) continue;
            // The flag is recomputed from the unit's other incidents, leaving this incident out.
            unit.IsAssignedWithCurrent = unit.AssignedIncidents.IsAssignedWithCurrentExcluding(Incident.IncidentId);
        }
    }

    /// <summary>
    /// Hides which incoming type backs a unit, so one diff routine serves both feeds.
    /// </summary>
    private interface ICadAssignedUnitUpdater {
        CadIncidentAssignedUnit CreateAssignedUnit(string callSign);
        void UpdateAssignedUnit(CadIncidentAssignedUnit assignedUnit);
    }

    private class UnitFeedUpdater : ICadAssignedUnitUpdater {
        private readonly ICadIncidentInternal _parent;
        private readonly ICadContextInternal _context;
        private readonly ICadUpdateContext _updateContext;
        private readonly Dictionary<string, UnitFeed> _unitFeedMap = new();

        public UnitFeedUpdater(ICadIncidentInternal parent, ICollection<UnitFeed> unitFeed, ICadContextInternal context, ICadUpdateContext updateContext) {
            _parent = parent;
            _context = context;
            _updateContext = updateContext;
            // Dictionary.Add throws if the incoming list repeats a call sign.
            if (unitFeed != null)
                unitFeed.ForEach(feed => _unitFeedMap.Add(feed.CallSign, feed));
        }

        /// <summary>
        /// Called only with call signs taken from the same list, so the lookup finds an entry.
        /// </summary>
        public CadIncidentAssignedUnit CreateAssignedUnit(string callSign) =>
            new(_parent, _unitFeedMap[callSign], _context, _updateContext);
        public void UpdateAssignedUnit(CadIncidentAssignedUnit assignedUnit) =>
            assignedUnit.Update(_unitFeedMap[assignedUnit.CallSign], _updateContext);
    }

    private class UnitHandleUpdater : ICadAssignedUnitUpdater {
        private readonly ICadIncidentInternal _parent;
        private readonly ICadContextInternal _context;
        private readonly ICadUpdateContext _updateContext;
        private readonly Dictionary<string, UnitHandle_2> _unitHandleMap = new();

        public UnitHandleUpdater(ICadIncidentInternal parent, ICollection<UnitHandle_2> unitHandles, ICadContextInternal context, ICadUpdateContext updateContext) {
            _parent = parent;
            _context = context;
            _updateContext = updateContext;
            // Indexes the summary handles the same way UnitFeedUpdater indexes feeds.
            if (unitHandles != null)
                unitHandles.ForEach(feed => _unitHandleMap.Add(feed.CallSign, feed));
        }

        public CadIncidentAssignedUnit CreateAssignedUnit(string callSign) =>
            new(_parent, _unitHandleMap[callSign], _context, _updateContext);
        public void UpdateAssignedUnit(CadIncidentAssignedUnit assignedUnit) => 
            assignedUnit.Update(_unitHandleMap[assignedUnit.CallSign], _updateContext);
    }

    private void UpdateAssignments(Action<CadIncidentAssignedUnit> updatePrimaryUnit, Func<CadIncidentAssignedUnit> createPrimaryUnit,
        ICollection<string> newCallSigns, ICadAssignedUnitUpdater updater, string primaryUnitCallSign, ICadUpdateContext updateContext)
    {
        // Keys is a live view of the map, so each set below is materialized with ToList before any
        // unit is removed or added.
        IReadOnlyCollection<string> existingCallSigns = _assignedUnitMap.Keys;
        // The primary's call sign is never removed here, so a primary missing from the list stays.
        // Example: existing {A, B, P}, new {B, C}, primary P gives removed {A}, added {C}, kept
        // {B}.
        var removedKeys = existingCallSigns.Except(newCallSigns).Where(callSign => callSign != primaryUnitCallSign).ToList();
        var addedCallSigns = newCallSigns.Except(existingCallSigns).ToList();
        var common = existingCallSigns.Intersect(newCallSigns).ToList();

        // Each removed entry's ICadUnit is captured before removal, and its flag is recomputed
        // only after the update.
        IList<ICadUnit> removed = GetRemovedUnits(removedKeys);
        updateContext.RunActionPostUpdate(() => RefreshRemovedUnits(removed));

        // This set holds the removed units and becomes the event's first set.
        var added = removedKeys.Select(removedKey => new KeyValuePair<string, ICadIncidentAssignedUnit>(removedKey, RemoveUnitUnsafe(removedKey))).ToList();
        // This set holds the newly added units and becomes the event's second set.
        var commonAdded = addedCallSigns.Select(callSign => new KeyValuePair<string, ICadIncidentAssignedUnit>(callSign, AddNewUnitUnsafe(callSign, updater))).ToList();
        common.ForEach(callSign => updater.UpdateAssignedUnit(_assignedUnitMap[callSign]));
        // The kept units, already refreshed, form the event's third set.
        var commonRemoved = common.Select(callSign => new KeyValuePair<string, ICadIncidentAssignedUnit>(callSign, _assignedUnitMap[callSign])).ToList();

        if (primaryUnitCallSign != null)
        {
            // A primary that is not listed among the assigned units is created and stored
            // directly, so it appears in none of the three sets.
            if (!_assignedUnitMap.TryGetValue(primaryUnitCallSign, out var primaryUnit))
            {
                primaryUnit = createPrimaryUnit();
                primaryUnit.ReferenceContentChanged += OnReferenceContentChanged;
                _assignedUnitMap[primaryUnitCallSign] = primaryUnit;
            }

            // Runs after the updater pass, so the primary's own data is applied last.
            updatePrimaryUnit(primaryUnit);
            _primaryUnit = primaryUnit;
        }
        else
        {
            _primaryUnit = null;
        }

        // Runs after the diff, so the new primary and the added units are included.
        RefreshAssigned(updateContext);
        updateContext.FireEventPostUpdate(AssignmentsChanged, this, new CadAssignmentChangeEventArgs(added, commonAdded, commonRemoved));
    }

    private IList<ICadUnit> GetRemovedUnits(IReadOnlyCollection<string> removedKeys) {
        // Entries whose Unit is null are still collected; RefreshRemovedUnits skips them.
        return _assignedUnitMap.Where(x => removedKeys.Contains(x.Key)).Select(x => x.Value.Unit).ToList();
    }

    private CadIncidentAssignedUnit AddNewUnitUnsafe(string callSign, ICadAssignedUnitUpdater updater)
    {
        var assignedUnit = updater.CreateAssignedUnit(callSign);
        // Subscribed before insertion, so each unit added here relays entity changes as
        // UnitStatusChanged.
        assignedUnit.ReferenceContentChanged += OnReferenceContentChanged;
        // Add throws on an existing key; callers pass only call signs missing from the map.
        _assignedUnitMap.Add(callSign, assignedUnit);
        return assignedUnit;
    }

    private CadIncidentAssignedUnit RemoveUnitUnsafe(string callSign)
    {
        // The indexer throws for an unknown call sign; callers pass keys read from the map.
        var assignedUnit = _assignedUnitMap[callSign];
        assignedUnit.ReferenceContentChanged -= OnReferenceContentChanged;
        // The unit is unsubscribed and released before it leaves the map, and the returned
        // instance can still be read in the change set.
        assignedUnit.RemoveReference();
        _assignedUnitMap.Remove(callSign);
        return assignedUnit;
    }

    private void OnReferenceContentChanged(object sender, EventArgs e)
    {
        // Forwards the assignment as sender, so listeners can tell which unit changed.
        UnitStatusChanged?.Invoke(sender, EventArgs.Empty);
    }
}
