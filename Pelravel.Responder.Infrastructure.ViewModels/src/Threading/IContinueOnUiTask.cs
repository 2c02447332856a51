/*
 * Awaitable wrappers: a public GetAwaiter that returns IAwaitable lets these be awaited directly.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Threading
{
    public interface IContinueOnUiTask
    {
        IAwaitable GetAwaiter();
    }

    public interface IContinueOnUiTask<out TResult>
    {
        IAwaitable<TResult> GetAwaiter();
    }
}
