/*
 * Boolean awaitable container whose set operations always store true, so it acts as a one-shot
 * signal.
 */
namespace Pelravel.Responder.Infrastructure.Util.AwaitableItem
{
    public class AwaitableCondition : BaseAwaitableContainer<bool>, IAwaitableCondition
    {
        public void Set() => Set(true);
        public bool TrySet() => TrySet(true);
    }
}
