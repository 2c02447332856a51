using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions;

public interface ITaskRunnerEnableCondition
{
    /// <summary>
    /// Whether or not this condition is currently met.
    /// </summary>
    bool IsConditionMet { get; }

    /// <summary>
    /// Triggered when the result of IsConditionMet changes.
    /// </summary>
    event EventHandler ConditionChanged;

    /// <summary>
    /// Whether this condition is valid for consideration for the provided config. For example, SessionStartedTaskRunnerCondition will return false if the
    /// provided config doesn't require the session to be started
    /// </summary>
    bool ValidForConfig(BasePendingTaskRunnerConfig config);
}
