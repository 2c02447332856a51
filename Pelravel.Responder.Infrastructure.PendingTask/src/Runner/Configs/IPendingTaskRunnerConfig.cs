/*
 * Minimal contract every runner config meets: a name and the session-end abandon flag.
 */
namespace Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs
{
    public interface IPendingTaskRunnerConfig
    {
        public string Name { get; set; }
        public bool AbandonTasksAtSessionEnd { get; set; }
    }
}
