/*
 * Adds header-click sorting to a ListView that uses a GridView, and keeps each column header's
 * sort-direction marker in step with the item collection's sort descriptions. Each time
 * CanUserSort changes or a template is applied, the control detaches its handlers. If sorting is
 * enabled, it then reattaches a bubbling Click handler and a SortDescriptions change handler. A
 * header click passes the column's sort property to ApplySort. Any resulting change to
 * SortDescriptions, including one made from code, flows back through UpdateSortDirections to every
 * header.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.Views.AttachedProperties;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ResponderListView : ListView
{
    /// <summary>
    ///     Gets/sets whether or not the user is able to sort the items in the ListView by clicking on column headers.
    /// </summary>
    public static readonly DependencyProperty CanUserSortProperty =
        DependencyProperty.Register(nameof(CanUserSort), typeof(bool), typeof(ResponderListView),
            new PropertyMetadata(true, OnCanUserSortChanged));

    public bool CanUserSort
    {
        get => (bool)GetValue(CanUserSortProperty);
        set => SetValue(CanUserSortProperty, value);
    }

    static ResponderListView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ResponderListView),
            new FrameworkPropertyMetadata(typeof(ResponderListView)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // The wiring runs here too because a default value of true never raises the change
        // callback, so without this call a fresh list would never listen for clicks. The direction
        // sync then marks headers for any sort already present.
        OnCanUserSortChanged();
        UpdateSortDirections();
    }

    private static void OnCanUserSortChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
    {
        if (d is ResponderListView lv)
            lv.OnCanUserSortChanged();
    }

    private void OnCanUserSortChanged()
    {
        // Remove handlers in case of one of the events firing twice for whatever reason
        RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnHeaderClicked));
        // Items is the ItemCollection acting as the ICollectionView. Removing a handler that was
        // never added does nothing, so detaching before attaching lets this method run repeatedly
        // without double subscriptions.
        UnHookCollectionChanges(Items);

        // When CanUserSort is false the method ends after detaching, so clicks and sort changes
        // are ignored and the header markers keep their last values.
        if (CanUserSort)
        {
            // Listen for column headers being clicked
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnHeaderClicked));

            // Listen for any changes to the sorting descriptions, so we can update the UI
            // when programmatic sorting changes occur.
            HookCollectionChanges(Items);
        }
    }

    /// <summary>
    ///     If the user clicked on a column header, apply the sorting (with any shift/alt key modifiers)
    /// </summary>
    private void OnHeaderClicked(object sender, RoutedEventArgs e)
    {
        // Check that the source is a column header
        if (e.OriginalSource is GridViewColumnHeader header)
        {
            // Get the corresponding sort property name for the clicked column
            var sortProperty = header.GetHeaderSortPropertyName();

            // Apply sort (with modifier keys)
            header.ApplySort(Items, sortProperty);
        }
    }

    /// <summary>
    ///     Removes INotifyCollectionChanged handler.
    /// </summary>
    private void UnHookCollectionChanges(ICollectionView view)
    {
        // SortDescriptionCollection raises CollectionChanged, so this match succeeds for standard
        // collection views; when it fails, hooking and unhooking do nothing.
        if (view.SortDescriptions is INotifyCollectionChanged notify)
            notify.CollectionChanged -= SortCollectionChanged;
    }

    /// <summary>
    ///     Adds an INotifyCollectionChanged handler to the ListView's SortDescriptions collection, to detect any changes.
    /// </summary>
    private void HookCollectionChanges(ICollectionView view)
    {
        if (view.SortDescriptions is INotifyCollectionChanged notify)
            notify.CollectionChanged += SortCollectionChanged;
    }

    /// <summary>
    /// Any add, remove, replace or clear of sort descriptions triggers a full resync of all
    /// headers.
    /// </summary>
    private void SortCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        UpdateSortDirections();
    }

    /// <summary>
    ///     Iterate through the columns in the ListView, and update their attached property values dependent
    ///     on the CollectionView's sort descriptions.
    ///     Note - we're only ever setting Primary Sort properties here, to keep this simple/manageable.
    /// </summary>
    private void UpdateSortDirections()
    {
        // Only a GridView has columns to mark, so other views leave headers alone. Columns that
        // are not ResponderGridViewColumn, or whose Header is not an actual GridViewColumnHeader
        // instance (a plain string, for example), are skipped.
        if (View is GridView g)
        {
            // Find the primary sort
            var primarySort = Items.GetPrimarySort();

            // Iterate through columns
            foreach (var col in g.Columns.OfType<ResponderGridViewColumn>())
                if (col.Header is GridViewColumnHeader header)
                {
                    // Get the sort property name for this column header
                    var sortProperty = header.GetHeaderSortPropertyName();

                    // Update direction by checking if the sort description matches our column's sort property
                    // and set to null otherwise
                    ListSortDirection? sortDirection = primarySort.HasValue && primarySort.Value.PropertyName == sortProperty
                        ? primarySort.Value.Direction
                        : null;
                    // Example: with a sort by Name descending and then by Date, the Name header
                    // gets Descending and every other header, Date included, gets null.
                    header.SetSortDirection(sortDirection);
                }
        }
    }
}
