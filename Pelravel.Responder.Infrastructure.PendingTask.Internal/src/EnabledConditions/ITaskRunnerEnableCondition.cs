/*
 * Gate for a runner: it is enabled only while every condition is met, and it recalculates whenever
 * ConditionChanged fires.
 */
using System;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions
{
    public interface ITaskRunnerEnableCondition
    {
        event EventHandler ConditionChanged;
        bool IsConditionMet { get; }
        bool ValidForConfig(BasePendingTaskRunnerConfig config);
    }
}
