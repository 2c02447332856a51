/*
 * Declares a view over SourceCollection that filters, sorts and groups items, can update those
 * live per listed property, raises collection-change notifications and keeps a current-item
 * cursor.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Collections;

public interface ICollectionView : IEnumerable, INotifyCollectionChanged, IDestructible
{
    IEnumerable SourceCollection { get; }
    ObservableCollection<PropertyGroupDescription> GroupDescriptions { get; }
    ObservableCollection<SortDescription> SortDescriptions { get; }
    /// <summary>
    /// These flags are nullable, so each has three states: null is distinct from both true and
    /// false.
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

    void Refresh();

    bool Contains(object item);
    object CurrentItem { get; }
    int CurrentPosition { get; }
    bool IsCurrentAfterLast { get; }
    bool IsCurrentBeforeFirst { get; }

    /// <summary>
    /// Each move reports success as a bool, and the cursor can rest before the first item or after
    /// the last, as IsCurrentBeforeFirst and IsCurrentAfterLast report.
    /// </summary>
    bool MoveCurrentToFirst();
    bool MoveCurrentToLast();
    bool MoveCurrentToNext();
    bool MoveCurrentToPrevious();
    bool MoveCurrentTo(object item);
    bool MoveCurrentToPosition(int position);
}
