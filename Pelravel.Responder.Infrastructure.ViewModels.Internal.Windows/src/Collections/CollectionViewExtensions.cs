/*
 * Converts and compares between the application's own sort and group descriptions and their WPF
 * counterparts, so the collection-view wrappers can keep both sides in step. Matching compares
 * property names with object.Equals, which is ordinal and case-sensitive and treats two null names
 * as equal. Sort matching also requires the same direction. The direction helpers map both ways,
 * and the private helpers add or remove single entries using these conversions.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

using Pelravel.Responder.Infrastructure.ViewModels.Collections;

using ICollectionView = System.ComponentModel.ICollectionView;
using SortDescription = Pelravel.Responder.Infrastructure.ViewModels.Collections.SortDescription;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Collections;

public static class CollectionViewExtensions
{
    public static bool IsGroupMatch(this PropertyGroupDescription group, System.Windows.Data.PropertyGroupDescription match)
    {
        return Equals(group.PropertyName, match.PropertyName);
    }

    public static System.Windows.Data.PropertyGroupDescription ToDataGroupDescription(this PropertyGroupDescription group)
    {
        return new System.Windows.Data.PropertyGroupDescription(group.PropertyName);
    }

    public static bool IsSortMatch(this SortDescription sort, System.ComponentModel.SortDescription match)
    {
        return Equals(sort.PropertyName, match.PropertyName)
               && IsSortDirectionMatch(sort.SortDirection, match.Direction);
    }

    public static bool IsSortDirectionMatch(this SortDirection sortDirection, ListSortDirection listSortDirection)
    {
        switch (sortDirection)
        {
            case SortDirection.Ascending:
                return listSortDirection == ListSortDirection.Ascending;

            case SortDirection.Descending:
                return listSortDirection == ListSortDirection.Descending;

            // A SortDirection other than Ascending or Descending never matches any list direction.
            default:
                return false;
        }
    }

    public static System.ComponentModel.SortDescription ToDataSortDescription(this SortDescription sortDescription)
    {
        // Both converters share the name ToDataSortDescription and differ by receiver type; this
        // one yields the WPF struct, and the next yields the application type.
        return new System.ComponentModel.SortDescription(sortDescription.PropertyName, sortDescription.SortDirection.ToListSortDirection());
    }

    public static SortDescription ToDataSortDescription(this System.ComponentModel.SortDescription sortDescription)
    {
        return new SortDescription(sortDescription.PropertyName, sortDescription.Direction.ToListSortDirection());
    }

    public static ListSortDirection ToListSortDirection(this SortDirection sortDirection)
    {
        switch (sortDirection)
        {
            case SortDirection.Ascending:
                return ListSortDirection.Ascending;

            // Every value other than Ascending, including an undefined one, becomes Descending, so
            // the conversion never fails.
            default:
                return ListSortDirection.Descending;
        }
    }

    public static SortDirection ToListSortDirection(this ListSortDirection sortDirection)
    {
        switch (sortDirection)
        {
            case ListSortDirection.Ascending:
                return SortDirection.Ascending;

            // Likewise, every ListSortDirection other than Ascending becomes Descending.
            default:
                return SortDirection.Descending;
        }
    }

    /// <summary>
    /// Applies a change of the application's sort list to the WPF view; a reset clears the view's
    /// sorts.
    /// </summary>
    public static void UpdateSorts(this ICollectionView collection, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            collection.SortDescriptions.Clear();
        }

        e.OldItems?.OfType<SortDescription>().ToList().ForEach(collection.RemoveSort);
        e.NewItems?.OfType<SortDescription>().ToList().ForEach(collection.AddSort);
    }

    /// <summary>
    /// Applies a change of the WPF view's sort list to the wrapper's list; a reset copies the view's
    /// sorts again.
    /// </summary>
    public static void UpdateSorts(this ICollectionView collection, CollectionViewWrapper wrapper, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            wrapper.SortDescriptions.Clear();
            collection.SortDescriptions.ToList().ForEach(wrapper.AddSort);
        }

        e.OldItems?.OfType<System.ComponentModel.SortDescription>().ToList().ForEach(wrapper.RemoveSort);
        e.NewItems?.OfType<System.ComponentModel.SortDescription>().ToList().ForEach(wrapper.AddSort);
    }

    /// <summary>
    /// Applies a change of the application's group list to the WPF view; a reset clears the view's
    /// groups.
    /// </summary>
    public static void UpdateGroups(this ICollectionView collection, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            collection.GroupDescriptions.Clear();
        }

        e.OldItems?.OfType<PropertyGroupDescription>().ToList().ForEach(collection.RemoveGroup);
        e.NewItems?.OfType<PropertyGroupDescription>().ToList().ForEach(collection.AddGroup);
    }

    private static void RemoveSort(this ICollectionView collection, SortDescription sort)
    {
        var existing = collection.SortDescriptions.Where(x => sort.IsSortMatch(x)).Take(1).ToList();
        existing.ForEach(x => collection.SortDescriptions.Remove(x));
    }

    private static void RemoveGroup(this ICollectionView collection, PropertyGroupDescription group)
    {
        var existing = collection.GroupDescriptions.OfType<System.Windows.Data.PropertyGroupDescription>().FirstOrDefault(group.IsGroupMatch);
        collection.GroupDescriptions.Remove(existing);
    }

    private static void AddSort(this ICollectionView collection, SortDescription sort)
    {
        collection.SortDescriptions.Add(sort.ToDataSortDescription());
    }

    private static void AddSort(this CollectionViewWrapper collection, System.ComponentModel.SortDescription sort)
    {
        collection.SortDescriptions.Add(sort.ToDataSortDescription());
    }

    private static void RemoveSort(this CollectionViewWrapper collection, System.ComponentModel.SortDescription sort)
    {
        // Only the first matching entry is removed, so duplicates of the same sort stay in place.
        var existing = collection.SortDescriptions.FirstOrDefault(x => x.IsSortMatch(sort));
        if (existing != null)
        {
            collection.SortDescriptions.Remove(existing);
        }
    }

    private static void AddGroup(this ICollectionView collection, PropertyGroupDescription group)
    {
        collection.GroupDescriptions.Add(group.ToDataGroupDescription());
    }
}
