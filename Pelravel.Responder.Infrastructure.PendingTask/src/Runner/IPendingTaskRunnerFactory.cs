/*
 * Creates an IPendingTaskRunner from any IPendingTaskRunnerConfig implementation.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Infrastructure.PendingTask.Runner
{
    public interface IPendingTaskRunnerFactory
    {
        IPendingTaskRunner Create(IPendingTaskRunnerConfig config);
    }
}
