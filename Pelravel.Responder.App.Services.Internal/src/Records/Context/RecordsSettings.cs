/*
 * Holds the records module's base URL, two further URLs and two separately configured task
 * runners, one for saving and one for sending.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.App.Services.Internal.Records.Context;

public class RecordsSettings
{
    public string? BaseUrl { get; set; }

    public string? CityProtectUrl { get; set; }

    public string? VictimReceiptPortalBaseUrl { get; set; }

    public AppSettingsTaskRunnerConfig SaveRunner { get; } = new AppSettingsTaskRunnerConfig();

    public AppSettingsTaskRunnerConfig SendRunner { get; } = new AppSettingsTaskRunnerConfig();
}
