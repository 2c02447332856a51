/*
 * Serial-number settings: an optional base URL plus the runner settings the service passes to the
 * pending-task runner factory to create its update runner.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Core.Configuration.Internal.Context
{
    public class SerialNumbersSettings
    {
        public string? BaseUrl { get; set; }
        public AppSettingsTaskRunnerConfig UpdateRunner { get; set; } = new AppSettingsTaskRunnerConfig();
    }
}
