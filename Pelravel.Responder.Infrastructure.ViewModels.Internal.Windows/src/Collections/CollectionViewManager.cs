/*
 * Hands view models WPF collection views wrapped in the application's collection-view interfaces.
 */
using System.Collections;
using System.Windows.Data;

using Pelravel.Responder.Infrastructure.ViewModels.Collections;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Collections;

public class CollectionViewManager : ICollectionViewManager
{
    public ICollectionView? GetDefaultView(IEnumerable collection)
    {
        // The default view is shared by every binding to the same collection, so sorting, grouping
        // and filtering through the wrapper reach all of them; each call builds a new wrapper that
        // subscribes to the view until it is destroyed.
        System.ComponentModel.ICollectionView? view = CollectionViewSource.GetDefaultView(collection);
        if (view is System.Windows.Data.ListCollectionView listCollectionView)
        {
            return new ListCollectionViewWrapper(listCollectionView);
        }

        if (view != null)
        {
            return new CollectionViewWrapper(view);
        }

        return null;
    }

    public IListCollectionView? GetListView(IList list)
    {
        // Builds a fresh view over list, separate from the default view and its sorting and
        // filtering.
        return new ListCollectionView(list);
    }
}
