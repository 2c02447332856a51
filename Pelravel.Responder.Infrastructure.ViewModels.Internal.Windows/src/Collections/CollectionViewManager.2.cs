/*
 * Hands out view wrappers, either over the shared WPF default view of a collection or over a new
 * list view built on an IList.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using System.Collections;
using System.Windows.Data;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Collections;


public class CollectionViewManager : ICollectionViewManager
{
    public ICollectionView GetDefaultView(IEnumerable collection)
    {
        var defaultView = CollectionViewSource.GetDefaultView(collection);

        // The null arm must come before the discard, because the discard would otherwise match
        // null and wrap it.
        return defaultView switch
        {
            System.Windows.Data.ListCollectionView listCollectionView => new ListCollectionViewWrapper(listCollectionView),
            null => null,
            _ => new CollectionViewWrapper(defaultView)
        };
    }


    public IListCollectionView GetListView(IList list)
    {
        return new ListCollectionView(list);
    }
}
