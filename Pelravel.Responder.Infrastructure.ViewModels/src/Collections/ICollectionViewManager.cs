using System.Collections;

namespace Pelravel.Responder.Infrastructure.ViewModels.Collections;

/// <summary>
/// Creates collection views: a default view over any enumerable, or a list view over an IList.
/// </summary>
public interface ICollectionViewManager
{
    ICollectionView GetDefaultView(IEnumerable collection);
    IListCollectionView GetListView(IList list);
}
