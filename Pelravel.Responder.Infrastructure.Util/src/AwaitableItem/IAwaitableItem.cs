/*
 * An awaitable container that completes with a typed value callers can await.
 */
namespace Pelravel.Responder.Infrastructure.Util.AwaitableItem;

public interface IAwaitableItem<T> : IAwaitableContainer
{
    T Value { get; }

    Task<T> GetValueAsync(CancellationToken token);

    void Set(T value);

    bool TrySet(T value);
}
