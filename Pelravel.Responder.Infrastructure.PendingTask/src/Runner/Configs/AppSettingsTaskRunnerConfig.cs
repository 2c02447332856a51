/*
 * Flat runner settings in which every interval is kept as a string, alongside the availability and
 * session flags, a nullable concurrency cap, backoff retry values and an optional Schedule for
 * four of the priority levels. Nothing here parses the strings or maps them onto the
 * TimeSpan-based config types.
 */
namespace Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs
{
    public class AppSettingsTaskRunnerConfig: IPendingTaskRunnerConfig
    {
        public string Name { get; set; }
        public bool RequireAvailableComms { get; set; }
        public bool RequireAvailableNetwork { get; set; }
        public bool RequireSessionStarted { get; set; }
        public bool AbandonTasksAtSessionEnd { get; set; }
        public int? MaxConcurrency { get; set; }
        
        //schedule
        public string InitialInterval { get; set; }
        public string MinInterval { get; set; }
        public string RetryInterval { get; set; }
        
        //backoff retry
        public string InitialRetryInterval { get; set; }
        public int? RetryCount { get; set; }
        public bool FastFirstRetry { get; set; }
        public string MaxRetryInterval { get; set; }
        
        //priority schedules
        public Schedule HighPrioritySchedule { get; set; }
        public Schedule AboveNormalPrioritySchedule { get; set; }
        public Schedule BelowNormalPrioritySchedule { get; set; }
        public Schedule LowestPrioritySchedule { get; set; }
    }

    /// <summary>
    /// Interval pair in string form for one priority; it has no priority field, so which priority
    /// it covers comes only from the property that holds it.
    /// </summary>
    public class Schedule
    {
        public string InitialInterval { get; set; }
        public string MinInterval { get; set; }
    }
}
