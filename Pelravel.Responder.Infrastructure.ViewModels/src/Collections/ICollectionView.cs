/*
 * Contract for a filtered, sorted and grouped view over a source collection, with a movable
 * current item. It raises collection-change notifications and is torn down through IDestructible.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Pelravel.Responder.Infrastructure.ViewModels.Collections;

public interface ICollectionView : IEnumerable, INotifyCollectionChanged, IDestructible
{
    IEnumerable SourceCollection { get; }
    ObservableCollection<PropertyGroupDescription> GroupDescriptions { get; }
    ObservableCollection<SortDescription> SortDescriptions { get; }
    /// <summary>
    /// The live-update switches have three states. The matching property lists name which item
    /// properties the live sorting, grouping and filtering watch.
    /// </summary>
    bool? IsLiveSorting { get; set; }
    bool? IsLiveGrouping { get; set; }
    bool? IsLiveFiltering { get; set; }
    ObservableCollection<string> LiveSortingProperties { get; }
    ObservableCollection<string> LiveGroupingProperties { get; }
    ObservableCollection<string> LiveFilteringProperties { get; }

    int Count { get; }
    bool IsEmpty { get; }

    Predicate<object> Filter { get; set; }
    public void Refresh();
    bool Contains(object item);

    #region Current Item

    object CurrentItem { get; }
    int CurrentPosition { get; }
    bool IsCurrentAfterLast { get; }
    bool IsCurrentBeforeFirst { get; }


    /// <summary>
    /// Each move returns a bool. CurrentPosition, IsCurrentBeforeFirst and IsCurrentAfterLast then
    /// describe where the current item ended up.
    /// </summary>
    bool MoveCurrentToFirst();
    bool MoveCurrentToLast();
    bool MoveCurrentToNext();
    bool MoveCurrentToPrevious();
    bool MoveCurrentTo(object item);
    bool MoveCurrentToPosition(int position);

    #endregion
}
