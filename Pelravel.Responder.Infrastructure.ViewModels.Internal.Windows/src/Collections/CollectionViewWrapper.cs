/*
 * Presents a WPF collection view through the application's own ICollectionView, so view models can
 * sort, group, filter and move the current item without WPF types. Navigation, filtering and
 * enumeration pass straight to the inner view, and its change events are raised again from this
 * wrapper. Grouping and sorting live in the wrapper's own observable lists and are pushed to the
 * inner view as they change. Sorting also flows back when the inner view's sort list changes, and
 * _isUpdating stops the two sort handlers from triggering each other. Destroy releases all event
 * subscriptions.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;

using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

using ICollectionView = Pelravel.Responder.Infrastructure.ViewModels.Collections.ICollectionView;
using SortDescription = Pelravel.Responder.Infrastructure.ViewModels.Collections.SortDescription;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Collections;

public class CollectionViewWrapper : ICollectionView, IDestructible
{
    /// <summary>
    /// True only while Update applies one sort change, so a matching change echoing back from the
    /// other side is ignored.
    /// </summary>
    private bool _isUpdating;
    /// <summary>
    /// When built by CollectionViewManager this is the collection's shared default view, so changes
    /// made through the wrapper affect every binding that uses it.
    /// </summary>
    private readonly System.ComponentModel.ICollectionView _collectionView;

    public CollectionViewWrapper(System.ComponentModel.ICollectionView collectionView)
    {
        _collectionView        = collectionView;
        GroupDescriptions      = new ObservableCollection<PropertyGroupDescription>();
        // Both lists start empty, whatever sort or group entries the inner view already holds.
        SortDescriptions       = new ObservableCollection<SortDescription>();
        LiveSortingProperties  = new ObservableCollection<string>();
        LiveGroupingProperties = new ObservableCollection<string>();
        LiveFilteringProperties = new ObservableCollection<string>();

        // These subscriptions keep the wrapper reachable from the inner view until Destroy removes
        // them.
        _collectionView.CollectionChanged += CollectionViewOnCollectionChanged;
        _collectionView.CurrentChanged    += CollectionViewOnCurrentChanged;
        _collectionView.CurrentChanging   += CollectionViewOnCurrentChanging;

        // Edits to these wrapper-owned lists are what drive grouping and sorting on the inner
        // view.
        GroupDescriptions.CollectionChanged += GroupDescriptionsOnCollectionChanged;
        SortDescriptions.CollectionChanged  += SortDescriptionsOnCollectionChanged;

        // Follows the inner view's own sort list, which can be edited directly, for example when a
        // control sorts on user input.
        HookSortChanges();
    }

    //*************************************************************************************
    // Sorting / grouping collections, behaves like an array and is unique to each view.
    //*************************************************************************************
    public ObservableCollection<PropertyGroupDescription> GroupDescriptions { get; }
    public ObservableCollection<SortDescription>          SortDescriptions  { get; }
    
    public virtual int Count => 0;

    //*************************************************************************************
    // Collection view support with extended events.
    //*************************************************************************************
    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public IEnumerator GetEnumerator()
    {
        // Enumerates the inner view, so items come out filtered, sorted and grouped as the inner
        // view currently is.
        return _collectionView.GetEnumerator();
    }

    //*************************************************************************************
    // If a filtering property is based on dynamic data, the consumer should override
    //    LiveFilteringProperties if they wish to automatically update the filter when the
    //    dynamic data changes.
    //*************************************************************************************
    public virtual bool? IsLiveSorting { get; set; }
    public virtual bool? IsLiveGrouping { get; set; }
    public virtual bool? IsLiveFiltering { get; set; }

    public virtual ObservableCollection<string> LiveSortingProperties { get; }
    public virtual ObservableCollection<string> LiveGroupingProperties { get; }
    public virtual ObservableCollection<string> LiveFilteringProperties { get; }

    private void GroupDescriptionsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Group changes bypass the Update guard and go straight to UpdateGroups on the inner view.
        _collectionView.UpdateGroups(e);
    }

    //*************************************************************************************
    // If _isUpdating is false then we are driving change (i.e data bound to app or custom
    //   code making an update).
    //
    // If _isUpdating is true then we are being driven (i.e. user sorting from UI).
    //*************************************************************************************
    private void SortDescriptionsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Runs inside Update, so any sort change this causes on the inner view is not fed back
        // into SortDescriptions.
        Update(() =>
        {
            _collectionView.UpdateSorts(e);
        });
    }

    private void CollectionSortDescriptionsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Passes this wrapper together with the change; while it runs, any change it makes to
        // SortDescriptions reaches SortDescriptionsOnCollectionChanged with the flag set and is
        // skipped.
        Update(() => { _collectionView.UpdateSorts(this, e); });
    }

    private void HookSortChanges()
    {
        // Only a sort list that raises change notifications is followed; changes to any other kind
        // made on the inner view are not mirrored here.
        if (_collectionView.SortDescriptions is INotifyCollectionChanged sortDescriptions)
        {
            sortDescriptions.CollectionChanged += CollectionSortDescriptionsChanged;
        }
    }

    private void UnhookSortChanges()
    {
        if (_collectionView.SortDescriptions is INotifyCollectionChanged sortDescriptions)
        {
            sortDescriptions.CollectionChanged -= CollectionSortDescriptionsChanged;
        }
    }

    //*************************************************************************************
    // Manage the reentrancy in case we try to make changes due to a change from our
    //   original caller.
    //*************************************************************************************
    private void Update(Action updateAction)
    {
        // A nested call is dropped rather than queued: if a sort coming from the inner view raises
        // SortDescriptionsOnCollectionChanged while being applied here, that call finds the flag
        // set, so the sort is not applied back a second time.
        if (!_isUpdating)
        {
            _isUpdating = true;
            updateAction();
            _isUpdating = false;
        }
    }

    public event CurrentChangingEventHandler? CurrentChanging;
    public event EventHandler? CurrentChanged;

    /// <summary>
    /// Culture and Filter write through to the inner view, so on a shared default view they apply
    /// to all its bindings.
    /// </summary>
    public CultureInfo Culture { get { return _collectionView.Culture; } set { _collectionView.Culture = value; } }
    public IEnumerable SourceCollection { get { return _collectionView.SourceCollection; } }

    //*************************************************************************************
    // Filtering is collection wide, so only need to give caller access to collection
    //   filter.
    //*************************************************************************************
    public Predicate<object>? Filter { get { return _collectionView.Filter; } set { _collectionView.Filter = value; } }
    public bool CanSort { get { return _collectionView.CanSort; } }
    public ReadOnlyObservableCollection<object> Groups { get { return _collectionView.Groups; } }
    public bool IsEmpty { get { return _collectionView.IsEmpty; } }

    public bool Contains(object item)
    {
        return _collectionView.Contains(item);
    }

    public void Refresh()
    {
        _collectionView.Refresh();
    }

    /// <summary>
    /// Current-item state is read live from the inner view, and nothing is cached here.
    /// </summary>
    public object? CurrentItem { get { return _collectionView.CurrentItem; } }
    public int CurrentPosition { get { return _collectionView.CurrentPosition; } }
    public bool IsCurrentAfterLast { get { return _collectionView.IsCurrentAfterLast; } }
    public bool IsCurrentBeforeFirst { get { return _collectionView.IsCurrentBeforeFirst; } }

    /// <summary>
    /// Each move returns the inner view's answer, which is true when the resulting current item
    /// lies within the view.
    /// </summary>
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

    private void CollectionViewOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // The inner view is passed on as sender, not this wrapper, so handlers that compare sender
        // with the wrapper will not match.
        CollectionChanged?.Invoke(sender, e);
    }

    private void CollectionViewOnCurrentChanging(object? sender, CurrentChangingEventArgs e)
    {
        CurrentChanging?.Invoke(sender, e);
    }

    private void CollectionViewOnCurrentChanged(object? sender, EventArgs e)
    {
        CurrentChanged?.Invoke(sender, e);
    }

    /// <summary>
    /// After this, changes on neither side are forwarded, but reads and moves still pass through to
    /// the inner view.
    /// </summary>
    public void Destroy()
    {
        _collectionView.CollectionChanged -= CollectionViewOnCollectionChanged;
        _collectionView.CurrentChanged -= CollectionViewOnCurrentChanged;
        _collectionView.CurrentChanging -= CollectionViewOnCurrentChanging;

        GroupDescriptions.CollectionChanged -= GroupDescriptionsOnCollectionChanged;
        SortDescriptions.CollectionChanged  -= SortDescriptionsOnCollectionChanged;

        UnhookSortChanges();
    }
}
