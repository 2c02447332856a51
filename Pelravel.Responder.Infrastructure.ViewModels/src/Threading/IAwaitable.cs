/*
 * Custom awaiter shapes: IsCompleted, GetResult and the OnCompleted inherited from
 * INotifyCompletion together satisfy the pattern the await keyword compiles against.
 */
using System.Runtime.CompilerServices;

namespace Pelravel.Responder.Infrastructure.ViewModels.Threading;

public interface IAwaitable : INotifyCompletion
{
    void GetResult();
    bool IsCompleted { get; }
}

public interface IAwaitable<out TResult> : INotifyCompletion
{
    TResult GetResult();
    bool IsCompleted { get; }
}
