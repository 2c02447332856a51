/*
 * Publicly re-exposes the base container's Value, GetValueAsync, Set and TrySet through new
 * members that forward to it, which lets the type satisfy IAwaitableItem.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Util.AwaitableItem
{
    public class AwaitableItem<T> : BaseAwaitableContainer<T>, IAwaitableItem<T>
    {
        public new T Value => base.Value;

        public new Task<T> GetValueAsync(CancellationToken token)
        {
            return base.GetValueAsync(token);
        }

        public new void Set(T value)
        {
            base.Set(value);
        }

        public new bool TrySet(T value)
        {
            return base.TrySet(value);
        }
    }
}
