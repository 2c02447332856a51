/*
 * Holds the search base URL and two task-runner configurations, each created once and exposed
 * without a setter.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Search.Services.Internal.Context;

public class SearchSettings
{
    public string BaseUrl { get; set; }

    public AppSettingsTaskRunnerConfig DownloadResultReference { get; } = new();
    
    public AppSettingsTaskRunnerConfig StateLinkAuthenticationCheckRunner { get; } = new();
}
