using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Core.Media.Internal.Context
{
    public class EvidenceSettings
    {
        public string BaseUrl { get; set; }

        public AppSettingsTaskRunnerConfig DownloadThumbnailRunner { get; } = new();

        public AppSettingsTaskRunnerConfig DownloadFullMediaRunner { get; } = new();

        public AppSettingsTaskRunnerConfig DownloadContentLinkRunner { get; } = new();

        public AppSettingsTaskRunnerConfig UploadEvidenceRunner { get; } = new();

        public AppSettingsTaskRunnerConfig ValidateEvidenceUploadRunner { get; } = new();

        public AppSettingsTaskRunnerConfig ThumbnailGeneratorRunner { get; } = new();
    }
}
