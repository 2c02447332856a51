/*
 * Runner contract: accepts tasks, drops them all on Clear, and runs every ready task in one
 * awaited pass.
 */
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Runner
{
    public interface IPendingTaskRunner
    {
        void Add(IPendingTask pending);
        void Clear();
        Task ExecuteAllReadyAsync(CancellationToken cancellationToken);
    }
}
