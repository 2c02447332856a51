using System.Collections;

namespace Pelravel.Responder.Infrastructure.ViewModels.Collections;

public interface ICollectionViewManager
{
    ICollectionView GetDefaultView(IEnumerable collection);
    IListCollectionView GetListView(IList list);
}
