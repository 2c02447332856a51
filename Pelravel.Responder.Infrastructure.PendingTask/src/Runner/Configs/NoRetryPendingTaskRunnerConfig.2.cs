/*
 * Reuses the HighVsNormalPendingTaskRunnerConfig options unchanged, adding no members.
 */
namespace Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

public class NoRetryPendingTaskRunnerConfig : HighVsNormalPendingTaskRunnerConfig;
