using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Collections;


public class ListCollectionViewWrapper : CollectionViewWrapper, IListCollectionView
{
    private readonly System.Windows.Data.ListCollectionView _collectionView;


    public ListCollectionViewWrapper(System.Windows.Data.ListCollectionView collectionView) : base(collectionView)
    {
        _collectionView = collectionView;
    }


    public override int Count => _collectionView.Count;

    public override bool? IsLiveGrouping
    {
        get => _collectionView.IsLiveGrouping;
        set => _collectionView.IsLiveGrouping = value;
    }

    public override bool? IsLiveSorting
    {
        get => _collectionView.IsLiveSorting;
        set => _collectionView.IsLiveSorting = value;
    }

    public override bool? IsLiveFiltering
    {
        get => _collectionView.IsLiveFiltering;
        set => _collectionView.IsLiveFiltering = value;
    }
    
    public override ObservableCollection<string> LiveSortingProperties => _collectionView.LiveSortingProperties;
    
    public override ObservableCollection<string> LiveGroupingProperties => _collectionView.LiveGroupingProperties;
    
    public override ObservableCollection<string> LiveFilteringProperties => _collectionView.LiveFilteringProperties;
    
    
    public int IndexOf(object item)
    {
        return _collectionView.IndexOf(item);
    }


    public object GetItemAt(int index)
    {
        return _collectionView.GetItemAt(index);
    }
}
