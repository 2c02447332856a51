/*
 * An awaitable container completed by a plain signal that carries no value.
 */
namespace Pelravel.Responder.Infrastructure.Util.AwaitableItem;

public interface IAwaitableCondition : IAwaitableContainer
{
    void Set();

    bool TrySet();
}
