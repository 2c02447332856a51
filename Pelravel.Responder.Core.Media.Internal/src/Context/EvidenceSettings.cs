/*
 * Groups the evidence module's settings: one task-runner configuration for each background job,
 * covering thumbnail, full-media, content-link and description downloads, upload and its
 * validation, thumbnail generation, and description save and send. Each is created with the
 * object, so none is ever null; BaseUrl alone has no default.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Core.Media.Internal.Context;

public class EvidenceSettings
{
    public AppSettingsTaskRunnerConfig DownloadThumbnailRunner { get; } = new();
    public AppSettingsTaskRunnerConfig DownloadFullMediaRunner { get; } = new();
    public AppSettingsTaskRunnerConfig DownloadContentLinkRunner { get; } = new();
    public AppSettingsTaskRunnerConfig UploadEvidenceRunner { get; } = new();
    public AppSettingsTaskRunnerConfig ValidateEvidenceUploadRunner { get; } = new();
    public AppSettingsTaskRunnerConfig ThumbnailGeneratorRunner { get; } = new();
    public AppSettingsTaskRunnerConfig DownloadDescriptionRunner { get; } = new();
    public AppSettingsTaskRunnerConfig SaveDescriptionRunner { get; } = new();
    public AppSettingsTaskRunnerConfig SendDescriptionRunner { get; } = new();

    public string? BaseUrl { get; set; }
}
