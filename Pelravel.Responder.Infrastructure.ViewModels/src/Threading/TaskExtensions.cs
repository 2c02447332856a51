/*
 * Fluent wrappers that pass a task, with or without a result, to the given dispatch service's
 * ContinueOnUiAsync and return its continuation wrapper; they add no logic of their own.
 */
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.ViewModels.Threading;

public static class TaskExtensions
{
    public static IContinueOnUiTask<T> ContinueOnUi<T>(this Task<T> task, IUiDispatchService uiDispatchService) 
        => uiDispatchService.ContinueOnUiAsync(task);
    
    public static IContinueOnUiTask ContinueOnUi(this Task task, IUiDispatchService uiDispatchService) 
        => uiDispatchService.ContinueOnUiAsync(task);
}
