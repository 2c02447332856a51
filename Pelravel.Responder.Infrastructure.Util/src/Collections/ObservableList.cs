/*
 * A list that tells its observers when items are added, removed, moved or replaced: the form's
 * section view models are held in one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Infrastructure.Util.Collections
{
    public class ObservableList<T> : ObservableCollection<T>
    {
        public ObservableList()
        {
        }

        public ObservableList(IEnumerable<T> items) : base(items)
        {
        }
    }
}
