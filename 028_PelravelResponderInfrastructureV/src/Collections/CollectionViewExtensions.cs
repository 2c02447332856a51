/*
 * Converts and compares between the application's own sort and group descriptions and their WPF
 * counterparts, so the collection-view wrappers can keep both sides in step. Matching compares
 * property names with object.Equals, which is ordinal and case-sensitive and treats two null names
 * as equal. Sort matching also requires the same direction. The direction helpers map both ways,
 * and the private helpers add or remove single entries using these conversions.
 */
using System.Linq;
using System.Collections.Generic;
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
