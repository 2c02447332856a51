/*
 * Awaiter contract with GetAwaiter, IsCompleted, GetResult and OnCompleted from INotifyCompletion,
 * so an ISwitchToUiAwaitable can be used directly with await.
 */
using System.Runtime.CompilerServices;

namespace Pelravel.Responder.Infrastructure.ViewModels.Threading
{
    public interface ISwitchToUiAwaitable : INotifyCompletion
    {
        ISwitchToUiAwaitable GetAwaiter();
        void GetResult();
        bool IsCompleted { get; }
    }
}
