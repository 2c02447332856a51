using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Collections;
using System.Collections.Specialized;

namespace Pelravel.Responder.Infrastructure.ViewModels.Collections;

/// <summary>
/// Adds index-based access to a collection view: finding an item's index and reading the item at a
/// given index.
/// </summary>
public interface IListCollectionView : ICollectionView, IEnumerable, INotifyCollectionChanged, IDestructible
{
    int IndexOf(object item);

    object GetItemAt(int index);
}
