/*
 * Keeps a live count of units per status abbreviation from an observed units collection, exposed
 * as keyed GroupedUnitStatus entries and a view sorted by status category, highest first.
 * Collection adds and removes feed UnitAdded and UnitRemoved, and each counted unit's Updated
 * event feeds UnitUpdated, which moves the unit between groups when its abbreviation changes.
 * _unitStatuses records, per call sign, the abbreviation the unit was counted under, so removal
 * always decrements the group the unit is actually in.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Units;

public class GroupedUnitStatuses : BaseViewModel, IDestructible
{
    private readonly ICollectionView _otherUnits;

    /// <summary>
    /// A call sign present here is subscribed to Updated and, when the stored abbreviation is not
    /// null, counted exactly once under it.
    /// </summary>
    private readonly Dictionary<string, string?> _unitStatuses;

    /// <summary>
    /// The subscribed unit for each call sign in _unitStatuses.
    /// </summary>
    private readonly Dictionary<string, IUpdatableFilteredUnit> _units = new();

    private readonly ICollectionView _collectionView;

    public GroupedUnitStatuses(IUiContext context, ICollectionView otherUnits)
    {
        _otherUnits = otherUnits;
        _unitStatuses = new Dictionary<string, string?>();

        Statuses = new KeyedObservableCollection<GroupedUnitStatus>(x => x.Id);
        _collectionView = context.CollectionViewManager.GetDefaultView(Statuses);
        _collectionView.SortDescriptions.Add(new SortDescription(nameof(GroupedUnitStatus.Category), SortDirection.Descending));
        
        _otherUnits.CollectionChanged += OtherUnitsOnCollectionChanged;
    }

    public KeyedObservableCollection<GroupedUnitStatus> Statuses { get; }

    /// <summary>
    /// The first key of the keyed collection itself, not of the sorted view; null when no status is
    /// counted.
    /// </summary>
    public string? FirstStatus => Statuses.Keys.FirstOrDefault();

    private void OtherUnitsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                e.NewItems?.OfType<IUpdatableFilteredUnit>()
                    .ForEach(UnitAdded);
                break;

            case NotifyCollectionChangedAction.Remove:
                e.OldItems?.OfType<IUpdatableFilteredUnit>()
                    .ForEach(UnitRemoved);
                break;

            case NotifyCollectionChangedAction.Reset:
                RemoveAllUnits();
                Statuses.Clear();
                break;

            // A replaced unit leaves its group before the unit put in its place is counted.
            case NotifyCollectionChangedAction.Replace:
                e.OldItems?.OfType<IUpdatableFilteredUnit>()
                    .ForEach(UnitRemoved);
                e.NewItems?.OfType<IUpdatableFilteredUnit>()
                    .ForEach(UnitAdded);
                break;

            // A move changes no membership, so counts stay as they are; any other action reaches
            // the default case and throws.
            case NotifyCollectionChangedAction.Move:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void UnitAdded(IUpdatableFilteredUnit unit)
    {
        var status = unit.StatusAbbreviation;

        // A call sign that is already counted is removed first, so adding the same unit twice
        // still counts it once.
        if (_unitStatuses.ContainsKey(unit.CallSign))
        {
            UnitRemoved(unit);
        }

        unit.Updated += UnitOnUpdated;
        _unitStatuses[unit.CallSign] = status;
        _units[unit.CallSign] = unit;

        // Units without an abbreviation are subscribed but not counted.
        if (status is null)
        {
            return;
        }

        if (!Statuses.Contains(status))
        {
            // A group's category comes from the unit that creates the group and stays fixed
            // afterwards.
            var statusViewModel = new GroupedUnitStatus(status, unit.StatusCategoryCode);
            Statuses.Add(statusViewModel);
        }

        Statuses[status].Count++;
    }

    private void UnitRemoved(IUpdatableFilteredUnit unit)
    {
        // Uses the stored abbreviation rather than the unit's current one, so a unit whose status
        // just changed still leaves its old group.
        if (!_unitStatuses.Remove(unit.CallSign, out var status))
        {
            return;
        }

        unit.Updated -= UnitOnUpdated;
        _units.Remove(unit.CallSign);

        if (status is null || !Statuses.TryGetValue(status, out var existing))
        {
            return;
        }

        existing.Count--;

        // Groups that reach zero are dropped, so the collection lists only statuses in use.
        if (existing.Count == 0)
        {
            Statuses.Remove(status);
        }
    }

    private void UnitOnUpdated(object? sender, EventArgs e)
    {
        UnitUpdated((IUpdatableFilteredUnit)sender!);
    }

    private void UnitUpdated(IUpdatableFilteredUnit unit)
    {
        var status = unit.StatusAbbreviation;
        if (_unitStatuses.TryGetValue(unit.CallSign, out var currentStatus))
        {
            // Example: E12 is counted under AV and now reports OS, so UnitRemoved lowers AV's
            // count and removes AV at zero, and UnitAdded counts E12 under OS, creating that group
            // if needed.
            if (status != currentStatus)
            {
                UnitRemoved(unit);
                UnitAdded(unit);
            }
        }
        else
        {
            UnitAdded(unit);
        }
    }

    private void RemoveAllUnits()
    {
        foreach (var unit in _units.Values.ToList())
        {
            UnitRemoved(unit);
        }
    }

    public void Destroy()
    {
        RemoveAllUnits();
        _collectionView?.Destroy();
        _otherUnits.CollectionChanged -= OtherUnitsOnCollectionChanged;
    }
}

public class GroupedUnitStatus : BaseViewModel
{
    private int _count;

    public GroupedUnitStatus(string id, StatusCategoryCode category)
    {
        Id = id;
        Category = category;
    }

    public string Id { get; }

    public StatusCategoryCode Category { get; }

    public int Count
    {
        get => _count;
        set => SetProperty(ref _count, value);
    }
}

public struct UnitStatusAndCategory
{
    public UnitStatusAndCategory(string status, StatusCategoryCode category)
    {
        Status = status;
        Category = category;
    }

    public string? Status { get; }

    public StatusCategoryCode Category { get; }
}
