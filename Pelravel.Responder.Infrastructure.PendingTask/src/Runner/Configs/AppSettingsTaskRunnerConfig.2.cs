/*
 * Flat settable bag combining the options of the typed runner configs, with intervals held as
 * strings rather than TimeSpan and limits as nullable ints, so a missing value stays null; only
 * Name and AbandonTasksAtSessionEnd come from IPendingTaskRunnerConfig.
 */
namespace Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

public class AppSettingsTaskRunnerConfig : IPendingTaskRunnerConfig
{
    public string Name { get; set; }
    public bool RequireAvailableComms { get; set; }
    public bool RequireAvailableNetwork { get; set; }
    public bool RequireSessionStarted { get; set; }
    public bool AbandonTasksAtSessionEnd { get; set; }
    public int? MaxConcurrency { get; set; }
    public string InitialInterval { get; set; }
    public string MinInterval { get; set; }

    public string RetryInterval { get; set; }

    public string InitialRetryInterval { get; set; }
    public int? RetryCount { get; set; }
    public bool FastFirstRetry { get; set; }
    public string MaxRetryInterval { get; set; }
    public int? MinImmediateSendPriority { get; set; }
}
