/*
 * Options a runner config exposes: its name and session-end abandonment.
 */
namespace Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

public interface IPendingTaskRunnerConfig
{
    string Name { get; set; }
    bool AbandonTasksAtSessionEnd { get; set; }
}
