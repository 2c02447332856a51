/*
 * Adds backoff retry settings to the shared runner config and offers SimpleOfflineConfig, a preset
 * that needs neither network nor comms and sets a one-minute initial retry interval.
 */
using System;

namespace Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs
{
    public class BackoffRetryPendingTaskRunnerConfig: BasePendingTaskRunnerConfig
    {
        public TimeSpan InitialRetryInterval { get; set; }
        /// <summary>
        /// The preset leaves RetryCount and MaxRetryInterval null; nothing in this class gives null
        /// a meaning.
        /// </summary>
        public int? RetryCount { get; set; }
        public bool FastFirstRetry { get; set; }
        public TimeSpan? MaxRetryInterval { get; set; }
        
        //Provide a default set of BackoffRetry configs
        public static BackoffRetryPendingTaskRunnerConfig SimpleOfflineConfig() =>
            new BackoffRetryPendingTaskRunnerConfig
            {
                RequireAvailableComms = false,
                RequireAvailableNetwork = false,
                InitialRetryInterval = TimeSpan.FromMinutes(1)
            };
    }
}
