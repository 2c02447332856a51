/*
 * Column-header sorting for a ListView that uses a GridView. GetHeaderSortPropertyName chooses
 * which property a header sorts by. ApplySort finds that property's current direction in an
 * ICollectionView, replaces every sort description with one in the flipped direction, and records
 * that direction on the header so templates can show it. Only one sort key is ever active after
 * ApplySort runs.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

public static class ListViewExtensions
{
    /// <summary>
    /// Set on a GridViewColumn to override the property name that would otherwise come from its
    /// binding or header text.
    /// </summary>
    public static readonly DependencyProperty SortPropertyNameProperty = DependencyProperty.RegisterAttached("SortPropertyName", typeof(string), typeof(ListViewExtensions), new UIPropertyMetadata(null));
    /// <summary>
    /// Written on the header by ApplySort; null means the column is not sorted.
    /// </summary>
    public static readonly DependencyProperty SortDirectionProperty = DependencyProperty.RegisterAttached("SortDirection", typeof(ListSortDirection?), typeof(ListViewExtensions), new UIPropertyMetadata(null));

    public static void SetSortPropertyName(DependencyObject element, string value)
    {
        element.SetValue(SortPropertyNameProperty, value);
    }

    public static string GetSortPropertyName(DependencyObject element)
    {
        return (string)element.GetValue(SortPropertyNameProperty);
    }

    public static void SetSortDirection(this DependencyObject element, ListSortDirection? value)
    {
        element.SetValue(SortDirectionProperty, value);
    }

    public static ListSortDirection? GetSortDirection(DependencyObject element)
    {
        return (ListSortDirection?)element.GetValue(SortDirectionProperty);
    }
    public static string? GetHeaderSortPropertyName(this GridViewColumnHeader header)
    {
        // Headers with no column, such as the filler header after the last column, give null.
        if (header.Column == null) return null;

        string? propertyName = GetSortPropertyName(header.Column);
        
        // Order of choice: an explicit SortPropertyName, then the path of the
        // DisplayMemberBinding, then the header text if it is a string. For example, a column
        // bound with {Binding Name} gives "Name". A column that uses a CellTemplate and has a
        // non-string header gives null.
        if (propertyName == null)
        {
            propertyName = (header.Column.DisplayMemberBinding as Binding)?.Path.Path 
                           ?? header.Column.Header as string;
        }

        return propertyName;
    }

    public static void ApplySort(this GridViewColumnHeader header, ICollectionView view, string propertyName)
    {
        // A null or blank name leaves the view and the header unchanged.
        if (string.IsNullOrWhiteSpace(propertyName)) return;

        // The direction must be read before Clear runs, because Clear erases it.
        ListSortDirection? direction = view.FindSortDirection(propertyName);

        view.SortDescriptions.Clear();
        // Cycle: unsorted becomes Ascending, Ascending becomes Descending, and Descending becomes
        // Ascending. A column that was not the active sort therefore always starts at Ascending.
        direction = direction.SwitchDirection();

        if (direction != null)
        {
            view.SortDescriptions.Add(new SortDescription(propertyName, direction.Value));
        }
        
        SetSortDirection(header, direction);
    }

    public static ListSortDirection? FindSortDirection(this ICollectionView view, string propertyName)
    {
        ListSortDirection? direction = null;

        // The first matching description wins; later ones with the same name are not examined.
        for (int i = 0; i < view.SortDescriptions.Count; i++)
        {
            SortDescription sort = view.SortDescriptions[i];

            if (sort.PropertyName == propertyName)
            {
                direction = sort.Direction;
                break;
            }
        }

        return direction;
    }

    /// <summary>
    /// Returns null for a null view or for no sort descriptions; otherwise returns the first
    /// description, which is the one applied first.
    /// </summary>
    public static SortDescription? GetPrimarySort(this ICollectionView view)
    {
        if (view?.SortDescriptions == null || view.SortDescriptions.Count == 0)
        {
            return null;
        }

        return view.SortDescriptions[0];
    }

    private static ListSortDirection? SwitchDirection(this ListSortDirection? currentDirection)
    {
        return currentDirection switch
        {
            ListSortDirection.Ascending => ListSortDirection.Descending,
            ListSortDirection.Descending => ListSortDirection.Ascending,
            _ => ListSortDirection.Ascending
        };
    }
}
