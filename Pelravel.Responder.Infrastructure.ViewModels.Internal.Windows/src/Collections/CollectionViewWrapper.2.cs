/*
 * Adapts a WPF collection view to the application's ICollectionView by forwarding members to the
 * wrapped view and re-raising its collection and currency events. Group and sort descriptions live
 * in the wrapper's own observable collections, and each change to them is handed to UpdateGroups
 * or UpdateSorts so the wrapped view follows. The constructor wires all these handlers and Destroy
 * removes them, so Destroy must be called once the wrapper is no longer wanted.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.ComponentModel;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using ICollectionView = Pelravel.Responder.Infrastructure.ViewModels.Collections.ICollectionView;
using SortDescription = Pelravel.Responder.Infrastructure.ViewModels.Collections.SortDescription;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Collections;


public class CollectionViewWrapper : ICollectionView
{
    /// <summary>
    /// The WPF view may be the shared default view of a collection, so other code may read or
    /// change it too.
    /// </summary>
    private readonly System.ComponentModel.ICollectionView _collectionView;


    public event NotifyCollectionChangedEventHandler CollectionChanged;


    public CollectionViewWrapper(System.ComponentModel.ICollectionView collectionView)
    {
        _collectionView = collectionView;

        // These start empty whatever the wrapped view already sorts or groups by; only changes
        // made here after construction reach it.
        GroupDescriptions = new ObservableCollection<PropertyGroupDescription>();
        SortDescriptions = new ObservableCollection<SortDescription>();

        // The live-shaping flags and property lists are stored on the wrapper only; nothing in
        // this class passes them to the wrapped view.
        LiveSortingProperties = new ObservableCollection<string>();
        LiveGroupingProperties = new ObservableCollection<string>();
        LiveFilteringProperties = new ObservableCollection<string>();

        // The wrapped view holds references to these handlers, which keeps the wrapper alive until
        // Destroy detaches them.
        _collectionView.CollectionChanged += CollectionViewOnCollectionChanged;
        _collectionView.CurrentChanged += CollectionViewOnCurrentChanged;
        _collectionView.CurrentChanging += CollectionViewOnCurrentChanging;

        // Subscribed after both collections exist, so every later add, remove, replace, move or
        // reset on them is forwarded.
        GroupDescriptions.CollectionChanged += GroupDescriptionsOnCollectionChanged;
        SortDescriptions.CollectionChanged += SortDescriptionsOnCollectionChanged;
    }


    public ObservableCollection<PropertyGroupDescription> GroupDescriptions { get; }

    public ObservableCollection<SortDescription> SortDescriptions { get; }

    public virtual bool? IsLiveSorting { get; set; }

    public virtual bool? IsLiveGrouping { get; set; }

    public virtual bool? IsLiveFiltering { get; set; }

    public virtual ObservableCollection<string> LiveSortingProperties { get; }

    public virtual ObservableCollection<string> LiveGroupingProperties { get; }

    public virtual ObservableCollection<string> LiveFilteringProperties { get; }

    public virtual int Count => 0;

    public IEnumerator GetEnumerator()
    {
        return _collectionView.GetEnumerator();
    }


    private void GroupDescriptionsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Passes the raw change arguments, so the extension method sees exactly which descriptions
        // were added or removed.
        _collectionView.UpdateGroups(e);
    }


    private void SortDescriptionsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        _collectionView.UpdateSorts(e);
    }


    public event CurrentChangingEventHandler CurrentChanging;
    public event EventHandler CurrentChanged;

    public CultureInfo Culture
    {
        get => _collectionView.Culture;
        set => _collectionView.Culture = value;
    }

    public IEnumerable SourceCollection => _collectionView.SourceCollection;

    public Predicate<object> Filter
    {
        get => _collectionView.Filter;
        set => _collectionView.Filter = value;
    }

    public bool CanSort => _collectionView.CanSort;

    public ReadOnlyObservableCollection<object> Groups => _collectionView.Groups;

    public bool IsEmpty => _collectionView.IsEmpty;

    public bool Contains(object item)
    {
        return _collectionView.Contains(item);
    }

    public void Refresh()
    {
        _collectionView.Refresh();
    }

    public object CurrentItem => _collectionView.CurrentItem;

    public int CurrentPosition => _collectionView.CurrentPosition;

    public bool IsCurrentAfterLast => _collectionView.IsCurrentAfterLast;

    public bool IsCurrentBeforeFirst => _collectionView.IsCurrentBeforeFirst;

    public bool MoveCurrentTo(object item)
    {
        return _collectionView.MoveCurrentTo(item);
    }

    public bool MoveCurrentToFirst()
    {
        return _collectionView.MoveCurrentToFirst();
    }

    public bool MoveCurrentToLast()
    {
        return _collectionView.MoveCurrentToLast();
    }

    public bool MoveCurrentToPosition(int position)
    {
        return _collectionView.MoveCurrentToPosition(position);
    }

    public bool MoveCurrentToPrevious()
    {
        return _collectionView.MoveCurrentToPrevious();
    }

    public bool MoveCurrentToNext()
    {
        return _collectionView.MoveCurrentToNext();
    }

    private void CollectionViewOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Re-raised with the wrapped view as sender rather than this wrapper, so a handler that
        // compares the sender to the wrapper will not find a match.
        CollectionChanged?.Invoke(sender, e);
    }

    private void CollectionViewOnCurrentChanging(object sender, CurrentChangingEventArgs e)
    {
        // The same arguments object is passed through, so a handler that sets Cancel on it affects
        // the wrapped view's move.
        CurrentChanging?.Invoke(sender, e);
    }

    private void CollectionViewOnCurrentChanged(object sender, EventArgs e)
    {
        CurrentChanged?.Invoke(sender, e);
    }


    /// <summary>
    /// Detaches every handler the constructor attached; afterwards, description changes no longer
    /// reach the wrapped view and its events are no longer re-raised.
    /// </summary>
    public void Destroy()
    {
        _collectionView.CollectionChanged -= CollectionViewOnCollectionChanged;
        _collectionView.CurrentChanged -= CollectionViewOnCurrentChanged;
        _collectionView.CurrentChanging -= CollectionViewOnCurrentChanging;

        GroupDescriptions.CollectionChanged -= GroupDescriptionsOnCollectionChanged;
        SortDescriptions.CollectionChanged -= SortDescriptionsOnCollectionChanged;
    }
}
