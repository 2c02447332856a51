/*
 * An awaitable boolean container whose Set and TrySet always store true.
 */
namespace Pelravel.Responder.Infrastructure.Util.AwaitableItem
{
    public class AwaitableCondition : BaseAwaitableContainer<bool>, IAwaitableCondition
    {
        public void Set()
        {
            Set(true);
        }

        public bool TrySet()
        {
            return TrySet(true);
        }
    }
}
