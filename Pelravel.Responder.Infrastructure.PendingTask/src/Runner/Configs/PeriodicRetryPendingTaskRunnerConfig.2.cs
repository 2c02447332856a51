/*
 * Adds a single fixed RetryInterval to the inherited runner options.
 */
using System;

namespace Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

public class PeriodicRetryPendingTaskRunnerConfig : HighVsNormalPendingTaskRunnerConfig
{
    public TimeSpan RetryInterval { get; set; }
}
