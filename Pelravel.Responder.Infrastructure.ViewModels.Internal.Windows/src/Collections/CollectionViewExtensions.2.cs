/*
 * Translates the application's own sort and group descriptions into their WPF counterparts and
 * tests whether a WPF description matches an application one. Groups match on property name alone,
 * and sorts on property name plus direction. The Add helpers convert a description and append it
 * to a WPF view's description list.
 */
using System.ComponentModel;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using PropertyGroupDescription = Pelravel.Responder.Infrastructure.ViewModels.Collections.PropertyGroupDescription;
using SortDescription = Pelravel.Responder.Infrastructure.ViewModels.Collections.SortDescription;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Collections;


public static partial class CollectionViewExtensions
{
    public static bool IsGroupMatch(this PropertyGroupDescription group, System.Windows.Data.PropertyGroupDescription match)
    {
        // Static object.Equals is used, so two null property names count as a match; other WPF
        // group settings, such as a converter, are not compared.
        return Equals(group.PropertyName, match.PropertyName);
    }


    public static System.Windows.Data.PropertyGroupDescription ToDataGroupDescription(this PropertyGroupDescription group)
    {
        return new System.Windows.Data.PropertyGroupDescription(group.PropertyName);
    }


    public static bool IsSortMatch(this SortDescription sort, System.ComponentModel.SortDescription match)
    {
        return Equals(sort.PropertyName, match.PropertyName) && IsSortDirectionMatch(sort.SortDirection, match.Direction);
    }


    public static bool IsSortDirectionMatch(this SortDirection sortDirection, ListSortDirection listSortDirection)
    {
        // An unrecognised SortDirection value matches neither WPF direction, so the method returns
        // false.
        return sortDirection switch
        {
            SortDirection.Ascending => listSortDirection == ListSortDirection.Ascending,
            SortDirection.Descending => listSortDirection == ListSortDirection.Descending,
            _ => false
        };
    }


    public static System.ComponentModel.SortDescription ToDataSortDescription(this SortDescription sortDescription)
    {
        return new System.ComponentModel.SortDescription(sortDescription.PropertyName, sortDescription.SortDirection.ToListSortDirection());
    }


    public static ListSortDirection ToListSortDirection(this SortDirection sortDirection)
    {
        // Everything but Ascending becomes Descending, so unlike IsSortDirectionMatch an
        // unrecognised value still converts.
        return sortDirection == SortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
    }


    private static void AddSort(this System.ComponentModel.ICollectionView collection, SortDescription sort)
    {
        // Appends at the end, so the new sort ranks below any sorts already present.
        collection.SortDescriptions.Add(sort.ToDataSortDescription());
    }


    private static void AddGroup(this System.ComponentModel.ICollectionView collection, PropertyGroupDescription group)
    {
        collection.GroupDescriptions.Add(group.ToDataGroupDescription());
    }
}
