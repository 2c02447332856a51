/*
 * Adapts WPF's ListCollectionView to the view-model-facing IListCollectionView. View models edit
 * this instance's own observable lists of group and sort descriptions, and each change event is
 * passed on to UpdateGroups or UpdateSorts on this view. The subscriptions made in the constructor
 * stay active until Destroy is called.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Collections;

/// <summary>
/// Internal implementation of <see cref="IListCollectionView"/> for WPF.
/// </summary>
public class ListCollectionView : System.Windows.Data.ListCollectionView, IListCollectionView
{
    #region Fields

    /// <summary>
    /// Owned by this view and created empty; they are reached only through the interface properties
    /// below.
    /// </summary>
    private readonly ObservableCollection<PropertyGroupDescription> _groupDescriptions;
    private readonly ObservableCollection<SortDescription> _sortDescriptions;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ListCollectionView"/> class.
    /// </summary>
    /// <param name="list">The list to wrap.</param>
    public ListCollectionView(IList list) : base(list)
    {
        _groupDescriptions = [];
        _sortDescriptions = [];

        // Subscribing here means every later add, remove or replace is forwarded to the view,
        // starting from the empty lists.
        _groupDescriptions.CollectionChanged += GroupDescriptionsOnCollectionChanged;
        _sortDescriptions.CollectionChanged += SortDescriptionsOnCollectionChanged;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Implemented explicitly so these lists stay separate from the base class members that have
    /// the same names.
    /// </summary>
    ObservableCollection<PropertyGroupDescription> ICollectionView.GroupDescriptions => _groupDescriptions;
    ObservableCollection<SortDescription> ICollectionView.SortDescriptions => _sortDescriptions;

    #endregion

    #region Public Methods

    /// <inheritdoc />
    private void SortDescriptionsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        ((System.ComponentModel.ICollectionView)this).UpdateSorts(e);
    }

    /// <inheritdoc />
    private void GroupDescriptionsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        this.UpdateGroups(e);
    }

    /// <inheritdoc />
    public void Destroy()
    {
        // Only detaches the handlers: the lists keep their contents, but later edits no longer
        // reach the view.
        _groupDescriptions.CollectionChanged -= GroupDescriptionsOnCollectionChanged;
        _sortDescriptions.CollectionChanged -= SortDescriptionsOnCollectionChanged;
    }

    #endregion
}
