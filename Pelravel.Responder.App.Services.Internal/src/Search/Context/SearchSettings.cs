/*
 * Settings for the search services: an optional base URL and two task-runner configurations.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.App.Services.Internal.Search.Context;

public class SearchSettings
{
    public string? BaseUrl { get; set; }

    /// <summary>
    /// Created up front, so these runner configs are never null.
    /// </summary>
    public AppSettingsTaskRunnerConfig DownloadResultReference { get; } = new();
    
    public AppSettingsTaskRunnerConfig StateLinkAuthenticationCheckRunner { get; } = new();
}
