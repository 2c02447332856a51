/*
 * Starts unmet, becomes met when LoadingComplete is called and unmet again on SessionEnded; it
 * counts only for configs with RequireSessionStarted set.
 */
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions;

public class SessionStartedTaskRunnerCondition : BaseTaskRunnerCondition, ISessionAware
{
    public override bool ValidForConfig(BasePendingTaskRunnerConfig config)
    {
        return config.RequireSessionStarted;
    }

    public void LoadingComplete()
    {
        IsConditionMet = true;
    }

    public void SessionEnded()
    {
        IsConditionMet = false;
    }
}
