/*
 * Adds one optional priority threshold to the base runner options.
 */
namespace Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

public class HighVsNormalPendingTaskRunnerConfig : BasePendingTaskRunnerConfig
{
    public int? MinImmediateSendPriority { get; set; }
}
