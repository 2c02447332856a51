/*
 * Extends the WPF ListCollectionView so it also serves as the application's IListCollectionView.
 * The interface's group and sort descriptions are separate observable collections held by this
 * class. Their changes are applied to this view through UpdateGroups and UpdateSorts until Destroy
 * detaches the handlers.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using ISortDescription = Pelravel.Responder.Infrastructure.ViewModels.Collections.SortDescription;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Collections;


public class ListCollectionView : System.Windows.Data.ListCollectionView, IListCollectionView
{
    private readonly ObservableCollection<PropertyGroupDescription> _groupDescriptions;
    private readonly ObservableCollection<ISortDescription> _sortDescriptions;


    public ListCollectionView(IList list) : base(list)
    {
        _groupDescriptions = new ObservableCollection<PropertyGroupDescription>();
        _sortDescriptions = new ObservableCollection<ISortDescription>();

        _groupDescriptions.CollectionChanged += GroupDescriptionsOnCollectionChanged;
        _sortDescriptions.CollectionChanged += SortDescriptionsOnCollectionChanged;
    }


    /// <summary>
    /// Explicit implementation keeps these apart from the base class's own GroupDescriptions and
    /// SortDescriptions properties, which hold WPF description types.
    /// </summary>
    ObservableCollection<PropertyGroupDescription> ICollectionView.GroupDescriptions => _groupDescriptions;


    ObservableCollection<ISortDescription> ICollectionView.SortDescriptions => _sortDescriptions;


    private void SortDescriptionsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // The view itself is the target, and it receives the raw change arguments.
        this.UpdateSorts(e);
    }


    private void GroupDescriptionsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        this.UpdateGroups(e);
    }


    public void Destroy()
    {
        _groupDescriptions.CollectionChanged -= GroupDescriptionsOnCollectionChanged;
        _sortDescriptions.CollectionChanged -= SortDescriptionsOnCollectionChanged;
    }
}
