/*
 * Holds the CAD base address, which may be null, and a subscription task-runner config that is
 * created once and never replaced.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.App.Services.Internal.Cad.Context
{
    public class CadSettings
    {
        public string? BaseUrl { get; set; }
        public AppSettingsTaskRunnerConfig SubscriptionRunner { get; } = new();
    }
}
