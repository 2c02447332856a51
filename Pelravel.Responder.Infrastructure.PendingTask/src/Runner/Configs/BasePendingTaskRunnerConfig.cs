/*
 * Shared base for the runner config types: the network, comms and session flags start false, and
 * Schedules maps each SchedulePriority to its own ScheduleConfig.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs
{
    public abstract class BasePendingTaskRunnerConfig: IPendingTaskRunnerConfig
    {
        public bool RequireAvailableNetwork { get; set; } = false;
        public bool RequireAvailableComms { get; set; } = false;
        public bool RequireSessionStarted { get; set; } = false;
        /// <summary>
        /// Has no initializer, so like the flags above it starts false.
        /// </summary>
        public bool AbandonTasksAtSessionEnd { get; set; }
        public int? MaxConcurrency { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Starts empty, so a priority with no entry has no schedule; the Priority inside each
        /// ScheduleConfig is never checked against its key.
        /// </summary>
        public Dictionary<SchedulePriority, ScheduleConfig> Schedules { get; set; } =
            new Dictionary<SchedulePriority, ScheduleConfig>();
    }

    public class ScheduleConfig
    {
        public SchedulePriority Priority { get; set; }
        public TimeSpan InitialInterval { get; set; }
        public TimeSpan MinInterval { get; set; }
    }
}
