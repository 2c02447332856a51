using System.Collections;
using System.Collections.Specialized;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Collections;

public interface IListCollectionView : ICollectionView, IEnumerable, INotifyCollectionChanged, IDestructible
{
    int IndexOf(object item);
    object GetItemAt(int index);
}
