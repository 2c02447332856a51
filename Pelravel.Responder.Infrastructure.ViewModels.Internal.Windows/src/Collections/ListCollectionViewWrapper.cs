/*
 * Exposes an existing WPF ListCollectionView through IListCollectionView by delegating to it. The
 * base CollectionViewWrapper receives the same view, and this class keeps its own typed reference
 * so that the list-specific members forward straight to it. No state is copied or cached here, so
 * every read and write reaches the wrapped view at the time of the call.
 */
using System.Collections.ObjectModel;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Collections;

/// <summary>
/// Provides a wrapper around a <see cref="System.Windows.Data.ListCollectionView"/> to implement the <see cref="IListCollectionView"/> interface.
/// </summary>
public class ListCollectionViewWrapper : CollectionViewWrapper, IListCollectionView
{
    #region Fields

    /// <summary>
    /// Typed as the concrete ListCollectionView because the live-shaping, IndexOf and GetItemAt
    /// members forwarded below belong to that type.
    /// </summary>
    private readonly System.Windows.Data.ListCollectionView _collectionView;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ListCollectionViewWrapper"/> class.
    /// </summary>
    /// <param name="collectionView">The collection view to wrap.</param>
    public ListCollectionViewWrapper(System.Windows.Data.ListCollectionView collectionView) : base(collectionView)
    {
        _collectionView = collectionView;
    }

    #endregion

    #region Properties

    /// <inheritdoc />
    public override int Count => _collectionView.Count;

    /// <inheritdoc />
    public override bool? IsLiveGrouping
    {
        // The nullable value passes through unchanged in both directions; this wrapper adds no
        // default of its own.
        get => _collectionView.IsLiveGrouping;
        set => _collectionView.IsLiveGrouping = value;
    }

    /// <inheritdoc />
    public override bool? IsLiveSorting
    {
        get => _collectionView.IsLiveSorting;
        // The assignment goes to the wrapped view and is not recorded here, so reading the
        // property back always reflects the view's current state.
        set => _collectionView.IsLiveSorting = value;
    }

    /// <inheritdoc />
    public override bool? IsLiveFiltering
    {
        get => _collectionView.IsLiveFiltering;
        set => _collectionView.IsLiveFiltering = value;
    }

    /// <inheritdoc />
    public override ObservableCollection<string> LiveSortingProperties => _collectionView.LiveSortingProperties;

    /// <inheritdoc />
    public override ObservableCollection<string> LiveGroupingProperties => _collectionView.LiveGroupingProperties;

    /// <inheritdoc />
    public override ObservableCollection<string> LiveFilteringProperties => _collectionView.LiveFilteringProperties;

    #endregion

    #region Public Methods

    /// <inheritdoc />
    public int IndexOf(object item)
    {
        // The result is the position in the view, not in the source list, and is -1 when the item
        // is not in the view.
        return _collectionView.IndexOf(item);
    }

    /// <inheritdoc />
    public object GetItemAt(int index)
    {
        // The index counts positions in the view's current order, and an index out of range is
        // reported by the wrapped view.
        return _collectionView.GetItemAt(index);
    }

    #endregion
}
