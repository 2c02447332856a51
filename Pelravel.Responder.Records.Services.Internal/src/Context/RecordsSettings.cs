using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Records.Services.Internal.Context;

/// <summary>
/// Settings for the Records Task Runner
/// </summary>
public class RecordsSettings
{
    /// <summary>
    /// The base Records URL
    /// </summary>
    public string? BaseUrl { set; get; }

    /// <summary>
    /// The base Records Share URL
    /// </summary>
    public string? CityProtectUrl { set; get; }

    /// <summary>
    /// The VRP base URL
    /// </summary>
    public string? VictimReceiptPortalBaseUrl { set; get; }

    /// <summary>
    /// Configuration for the Local Save Task runner
    /// </summary>
    public AppSettingsTaskRunnerConfig SaveRunner { get; } = new();

    /// <summary>
    /// Configuration for the Remote Send Task runner
    /// </summary>
    public AppSettingsTaskRunnerConfig SendRunner { get; } = new();
}
