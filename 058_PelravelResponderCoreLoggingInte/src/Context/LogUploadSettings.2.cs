using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Core.Logging.Internal.Upload.Context
{
    public class LogUploadSettings
    {
        public string BaseUrl { get; set; }
        public AppSettingsTaskRunnerConfig SendRunner { get; } = new AppSettingsTaskRunnerConfig();
    }
}
