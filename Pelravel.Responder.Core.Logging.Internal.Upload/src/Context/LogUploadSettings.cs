/*
 * Holds upload settings: a base URL and the runner configuration LogUploadService uses for its
 * send runner.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Core.Logging.Internal.Upload.Context
{
    public class LogUploadSettings
    {
        public string BaseUrl { get; set; }
        public AppSettingsTaskRunnerConfig SendRunner { get; } = new AppSettingsTaskRunnerConfig();
    }
}
