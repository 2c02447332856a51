/*
 * Runner config that adds one fixed RetryInterval to the base settings.
 */
using System;

namespace Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs
{
    public class PeriodicRetryPendingTaskRunnerConfig: BasePendingTaskRunnerConfig
    {
        public TimeSpan RetryInterval { get; set; }
    }
}
