/*
 * Keeps a live count of units per status abbreviation by listening to a units collection view and
 * to each unit's Updated event. An added unit is recorded by call sign with its status, and the
 * matching GroupedUnitStatus is created on first use and incremented. A removed unit decrements
 * its group, which is dropped at zero. A unit whose status changes is removed and added again, so
 * its count moves between groups. Destroy detaches the collection handler and each unit's Updated
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Pelravel.Responder.Cad.ViewModels.Codes;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Cad.ViewModels.Units
{
    /// <summary>
    /// View model which holds the on-demand grouping of unit statuses from a collection of units.
    /// </summary>
    public class GroupedUnitStatuses : ViewModelBase, IDestructible
    {
        private readonly ICollectionView _otherUnits;
        
        // tracks which unit has which status
        private readonly Dictionary<string, string> _unitStatuses;

        // units whose Updated event is subscribed
        private readonly HashSet<IUpdatableFilteredUnit> _subscribedUnits = new HashSet<IUpdatableFilteredUnit>();

        private readonly ICollectionView _collectionView;

        public GroupedUnitStatuses(IUiContext context, ICollectionView otherUnits)
        {
            _otherUnits = otherUnits;
            _unitStatuses = new Dictionary<string, string>();
            Statuses = new KeyedObservableCollection<GroupedUnitStatus>(x => x.Id);
            _collectionView = context.CollectionViewManager.GetDefaultView(Statuses);
            // Sorting by Category orders the groups in the view without reordering Statuses
            // itself.
            _collectionView.SortDescriptions.Add(new SortDescription(nameof(GroupedUnitStatus.Category), SortDirection.Ascending));

            _otherUnits.CollectionChanged += OtherUnitsOnCollectionChanged;
        }

        /// <summary>
        /// Groups of unit statuses.
        /// </summary>
        public KeyedObservableCollection<GroupedUnitStatus> Statuses { get;  }

        private void OtherUnitsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    e.NewItems?.OfType<IUpdatableFilteredUnit>().ForEach(UnitAdded);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    e.OldItems?.OfType<IUpdatableFilteredUnit>().ForEach(UnitRemoved);
                    break;

                // Unsubscribing, the status map and the groups are all cleared together, so no
                // count outlives the units it was taken from.
                case NotifyCollectionChangedAction.Reset:
                    UnsubscribeUnits();
                    _unitStatuses.Clear();
                    Statuses.Clear();
                    break;

                // Old items are removed before new ones are added, so a unit that replaces itself
                // ends up counted once.
                case NotifyCollectionChangedAction.Replace:
                    e.OldItems?.OfType<IUpdatableFilteredUnit>().ForEach(UnitRemoved);
                    e.NewItems?.OfType<IUpdatableFilteredUnit>().ForEach(UnitAdded);
                    break;

                case NotifyCollectionChangedAction.Move:
                    // nothing to do, not used
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void UnitAdded(IUpdatableFilteredUnit unit)
        {
            var status = unit.StatusAbbreviation;
            // A unit with a null status is not counted but is still subscribed below, so a later
            // Updated that gives it a status counts it through UnitUpdated.
            if (status != null)
            {
                // A call sign that is already tracked is removed first so its old group is
                // decremented rather than counted twice; this also unsubscribes it, and the lines
                // below subscribe it again.
                if (_unitStatuses.ContainsKey(unit.CallSign))
                {
                    UnitRemoved(unit);
                }

                _unitStatuses[unit.CallSign] = status;

                if (!Statuses.Contains(status))
                {
                    var groupStatus = new GroupedUnitStatus(status, unit.StatusCategoryCode);
                    Statuses.Add(groupStatus);
                }
                // A new group is created with a count of 0 and reaches 1 here; for example, two
                // units with the same status leave that group at 2.
                Statuses[status].Count++;
            }

            // Detaching before attaching keeps one handler per unit even if the same unit is added
            // more than once.
            unit.Updated -= UnitOnUpdated;
            unit.Updated += UnitOnUpdated;
            _subscribedUnits.Add(unit);
        }

        private void UnsubscribeUnits()
        {
            foreach (var unit in _subscribedUnits)
            {
                unit.Updated -= UnitOnUpdated;
            }
            _subscribedUnits.Clear();
        }

        private void UnitRemoved(IUpdatableFilteredUnit unit)
        {
            unit.Updated -= UnitOnUpdated;
            _subscribedUnits.Remove(unit);

            if (_unitStatuses.Remove(unit.CallSign, out var status))
            {
                if (Statuses.TryGetValue(status, out var groupStatus))
                {
                    groupStatus.Count--;
                    // Removing the group at zero keeps empty statuses out of the view.
                    if (groupStatus.Count == 0)
                    {
                        Statuses.Remove(status);
                    }
                }
            }
        }

        private void UnitOnUpdated(object sender, EventArgs e)
        {
            // The cast expects the sender to be the unit that raised Updated; any other sender
            // throws InvalidCastException.
            UnitUpdated((IUpdatableFilteredUnit)sender);
        }

        private void UnitUpdated(IUpdatableFilteredUnit unit)
        {
            var status = unit.StatusAbbreviation;
            if (_unitStatuses.TryGetValue(unit.CallSign, out var oldStatus))
            {
                // An unchanged status does nothing; for example, a unit moving from status A to
                // status B decrements A and increments B.
                if (status != oldStatus)
                {
                    UnitRemoved(unit);
                    UnitAdded(unit);
                }
            }
            else
            {
                // An untracked unit, such as one whose status was null when added, is counted here
                // for the first time.
                UnitAdded(unit);
            }
        }

        public void Destroy()
        {
            if (_collectionView is IDestructible cvDestructible)
            {
                cvDestructible.Destroy();
            }

            _otherUnits.CollectionChanged -= OtherUnitsOnCollectionChanged;
            UnsubscribeUnits();
        }
    }

    /// <summary>
    /// Count notifies through SetProperty, so bound counts follow each increment and decrement made
    /// by GroupedUnitStatuses.
    /// </summary>
    public class GroupedUnitStatus(string id, StatusCategoryCode category) : ViewModelBase
    {
        private int _count;

        public string Id { get; } = id;
        public StatusCategoryCode Category { get; } = category;

        public int Count
        {
            get => _count;
            set => SetProperty(ref _count, value);
        }
    }

    /// <summary>
    /// Struct containing extended status information used for linq queries.
    /// </summary>
    public struct UnitStatusAndCategory(string status, StatusCategoryCode category)
    {
        public string Status { get; } = status;
        public StatusCategoryCode Category { get; } = category;
    }

    public class UnitStatusSummary : ViewModelBase
    {
        public string Status { get; init; }
        public int Count { get; init; }
    }
}
