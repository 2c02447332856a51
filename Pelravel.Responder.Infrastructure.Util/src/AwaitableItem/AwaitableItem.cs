/*
 * Makes the base container's protected value, wait and set members public by hiding them with new,
 * giving a typed one-shot value that can be awaited.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Util.AwaitableItem
{

    public class AwaitableItem<T> : BaseAwaitableContainer<T>, IAwaitableItem<T>
    {
        public new T Value => base.Value;

        public new Task<T> GetValueAsync(CancellationToken token) => base.GetValueAsync(token);

        public new void Set(T value) => base.Set(value);

        public new bool TrySet(T value) => base.TrySet(value);
    }
}
