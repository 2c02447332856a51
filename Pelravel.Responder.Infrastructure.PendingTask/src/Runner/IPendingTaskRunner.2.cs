/*
 * Runner contract: Add and Clear manage its tasks, and ExecuteAllReadyAsync runs under a
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Runner;

public interface IPendingTaskRunner
{
    void Add(IPendingTask pending);
    void Clear();
    Task ExecuteAllReadyAsync(CancellationToken cancellationToken);
}
