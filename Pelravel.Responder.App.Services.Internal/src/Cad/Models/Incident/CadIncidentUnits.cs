/*
 * Keeps an incident's units in one dictionary keyed by unit key, with a status per unit, plus a
 * separate reference to the primary unit, and rebuilds them from each full dispatch details
 * message. UpdateFromDetails merges the assigned list and then the historic list, and drops every
 * unit named in neither. Only after that does it settle the primary unit, so a primary that
 * appears in neither list is added after the removal step and survives it. Readers get copied
 * lists taken under the shared Lock. The collection-changed event is handed to the update context
 * rather than raised directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentUnits : BaseIncidentSubModel, ICadIncidentUnits
{
    private readonly Dictionary<string, CadIncidentUnit> _allUnits;
    private CadIncidentUnit? _primaryUnit;

    public event EventHandler? CollectionChanged;

    public CadIncidentUnits(ICadIncidentInternal parent) : base(parent)
    {
        _allUnits = new Dictionary<string, CadIncidentUnit>();
    }

    public IReadOnlyCollection<ICadIncidentUnit> AssignedUnits
    {
        get
        {
            using (Lock.EnterScope())
            {
                // ToList copies the filtered values while the lock is held, so callers can
                // enumerate the result after a later update changes the dictionary.
                return _allUnits.Values.Where(x => x.Status == CadIncidentUnitStatus.Assigned).ToList();
            }
        }
    }

    public IReadOnlyCollection<ICadIncidentUnit> HistoricUnits
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _allUnits.Values.Where(x => x.Status == CadIncidentUnitStatus.Historic).ToList();
            }
        }
    }

    public IReadOnlyCollection<ICadIncidentUnit> AllUnits
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _allUnits.Values.ToList();
            }
        }
    }

    public ICadIncidentUnit? PrimaryUnit
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _primaryUnit;
            }
        }
    }

    public void UpdateFromDetails(DispatchableIncident detailsDto, ICadUpdateContext updateContext)
    {
        // Collects every key seen in either list; any stored unit whose key is missing from it is
        // dropped by RemoveUnused.
        HashSet<string> usedKeys = new HashSet<string>();

        AddOrUpdate(detailsDto.AssignedUnits, CadIncidentUnitStatus.Assigned, usedKeys, updateContext);
        // Historic runs second, so a key listed in both ends with Update called with Historic
        // status: key U1 in both is created Active by the first call, then updated as Historic
        // here.
        AddOrUpdate(detailsDto.HistoricUnits, CadIncidentUnitStatus.Historic, usedKeys, updateContext);

        RemoveUnused(usedKeys, updateContext);
        UpdatePrimary(detailsDto.PrimaryUnit, updateContext);
        updateContext.FireEventPostUpdate(CollectionChanged, EventArgs.Empty);
    }

    public void Clear(ICadUpdateContext updateContext)
    {
        UpdatePrimary(null, updateContext);
        _allUnits.Clear();
        updateContext.FireEventPostUpdate(CollectionChanged, EventArgs.Empty);
    }

    private void UpdatePrimary(UnitFeed? primaryUnitFeed, ICadUpdateContext updateContext)
    {
        // clear existing primary unit (in case it went away from incident)
        _primaryUnit?.UpdateIsPrimary(false, updateContext);
        _primaryUnit = null;

        if (primaryUnitFeed?.Key == null)
            return;

        // Reusing the stored instance keeps one object per key; when the same key stays primary
        // across updates, it is flagged false above and then true again here.
        if (_allUnits.TryGetValue(primaryUnitFeed.Key, out CadIncidentUnit? primaryUnit))
        {
            _primaryUnit = primaryUnit;
            _primaryUnit.UpdateIsPrimary(isPrimary: true, updateContext);
        }
        else
        {
            // A primary absent from both lists is created as Active and stored, so it shows in
            // AssignedUnits and AllUnits. On every later update RemoveUnused drops it again, and
            // it is re-created here as a new object while it stays primary.
            _primaryUnit = new CadIncidentUnit(Incident, primaryUnitFeed, status: CadIncidentUnitStatus.Assigned);
            _primaryUnit.UpdateIsPrimary(isPrimary: true, updateContext);
            _allUnits[_primaryUnit.Key] = _primaryUnit;
        }
    }

    private void RemoveUnused(HashSet<string> usedKeys, ICadUpdateContext updateContext)
    {
        // Keys are copied to a list first because removing from a Dictionary while enumerating its
        // Keys throws.
        List<string> keysToRemove = _allUnits.Keys.Where(key => !usedKeys.Contains(key)).ToList();

        foreach (string key in keysToRemove)
        {
            _allUnits.Remove(key);
        }
    }

    private void AddOrUpdate(ICollection<UnitFeed>? unitFeeds, CadIncidentUnitStatus status, HashSet<string> usedKeys,
            ICadUpdateContext updateContext)
    {
        // A null list counts as empty: it adds no keys, so units previously held only under that
        // status are removed by RemoveUnused.
        if (unitFeeds == null)
            return;

        foreach (UnitFeed unitFeed in unitFeeds)
        {
            usedKeys.Add(unitFeed.Key);

            if (_allUnits.TryGetValue(unitFeed.Key, out CadIncidentUnit? unit))
            {
                unit.Update(unitFeed, status, updateContext);
            }
            else
            {
                _allUnits[unitFeed.Key] = new CadIncidentUnit(Incident, unitFeed, status);
            }
        }
    }

    public void Depopulate(ICadUpdateContext updateContext)
    {
        Clear(updateContext);
    }
}
