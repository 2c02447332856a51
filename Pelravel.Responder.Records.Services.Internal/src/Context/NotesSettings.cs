using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Records.Services.Internal.Context;

/// <summary>
/// Settings for the Notes Task Runner
/// </summary>
public class NotesSettings
{
    /// <summary>
    /// The base Records URL
    /// </summary>
    public string? BaseUrl { set; get; }

    /// <summary>
    /// Configuration for the Local Save Task runner
    /// </summary>
    public AppSettingsTaskRunnerConfig SaveRunner { get; } = new();

    /// <summary>
    /// Configuration for the Remote Send Task runner
    /// </summary>
    public AppSettingsTaskRunnerConfig SendRunner { get; } = new();
}
