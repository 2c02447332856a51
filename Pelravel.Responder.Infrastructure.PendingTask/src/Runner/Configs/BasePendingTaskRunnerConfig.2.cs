using System;

namespace Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

/// <summary>
/// Base pending task runner config with no retry options
/// </summary>
public abstract class BasePendingTaskRunnerConfig : IPendingTaskRunnerConfig
{
    /// <summary>
    /// Require network available to execute
    /// </summary>
    public bool RequireAvailableNetwork { get; set; }

    /// <summary>
    /// Require communications available to execute
    /// </summary>
    public bool RequireAvailableComms { get; set; }

    /// <summary>
    /// Require session started to execute
    /// </summary>
    public bool RequireSessionStarted { get; set; }

    /// <summary>
    /// Cancel executing pending tasks at the end of active session
    /// </summary>
    public bool AbandonTasksAtSessionEnd { get; set; }

    /// <summary>
    /// Maximum number of tasks that can be executing asynchronously at the same time
    /// Default: no limit
    /// </summary>
    public int? MaxConcurrency { get; set; }

    /// <summary>
    /// Default interval between executions (until success or failure)
    /// </summary>
    public TimeSpan InitialInterval { get; set; }

    /// <summary>
    /// Minimum interval between executions (except FastFirstRetry for BackoffRetryPendingTaskRunnerConfig)
    /// </summary>
    public TimeSpan MinInterval { get; set; }

    /// <summary>
    /// Name of the pending task (for log messages)
    /// </summary>
    public string Name { get; set; }
}
