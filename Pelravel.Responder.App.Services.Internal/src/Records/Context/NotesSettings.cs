/*
 * Holds the notes module's base URL and two separately configured task runners, one for saving and
 * one for sending.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.App.Services.Internal.Records.Context;

public class NotesSettings
{
    public string? BaseUrl { get; set; }

    public AppSettingsTaskRunnerConfig SaveRunner { get; } = new AppSettingsTaskRunnerConfig();

    public AppSettingsTaskRunnerConfig SendRunner { get; } = new AppSettingsTaskRunnerConfig();
}
