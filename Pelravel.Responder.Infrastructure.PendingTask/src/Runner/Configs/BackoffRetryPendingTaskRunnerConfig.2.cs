using System;

namespace Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

public class BackoffRetryPendingTaskRunnerConfig : HighVsNormalPendingTaskRunnerConfig
{
    /// <summary>
    /// Initial pending task execution retry - interval will backoff on failures
    /// </summary>
    public TimeSpan InitialRetryInterval { get; set; }

    /// <summary>
    /// Maximum number of retries
    /// </summary>
    public int? RetryCount { get; set; }
    /// <summary>
    /// Whether to retry the first failure at minimum interval (regardless of InitialRetryInterval + exponential back-off)
    /// Typical use case: send message upon reconnection - but maintain exponential backoff if the connection is in a bad state
    /// </summary>
    public bool FastFirstRetry { get; set; }
    public TimeSpan? MaxRetryInterval { get; set; }

    public static BackoffRetryPendingTaskRunnerConfig SimpleOfflineConfig() =>
        new BackoffRetryPendingTaskRunnerConfig
        {
            RequireAvailableComms = false,
            RequireAvailableNetwork = false,
            InitialRetryInterval = TimeSpan.FromMinutes(1),
        };
}
