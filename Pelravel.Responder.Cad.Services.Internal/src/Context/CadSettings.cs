/*
 * Holds CAD service settings: a base URL and a subscription runner config that is get-only and
 * created with the object, so it is never null.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Cad.Services.Internal.Context;

public class CadSettings
{
    public string BaseUrl { get; set; }
    public AppSettingsTaskRunnerConfig SubscriptionRunner { get; } = new AppSettingsTaskRunnerConfig();
}
