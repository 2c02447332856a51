/*
 * Settings holding a base URL, plus update task-runner settings that default to a new instance.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Core.Configuration.Internal.Context;

public class SerialNumbersSettings
{
    public string BaseUrl { get; set; } = null!;
    public AppSettingsTaskRunnerConfig UpdateRunner { get; set; } = new();
}
