/*
 * Runner config that adds nothing to the base settings, with no retry values.
 */
namespace Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs
{
    public class NoRetryPendingTaskRunnerConfig: BasePendingTaskRunnerConfig
    {
    }
}
