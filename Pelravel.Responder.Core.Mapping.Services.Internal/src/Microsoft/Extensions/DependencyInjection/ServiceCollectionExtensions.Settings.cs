/*
 * Two settings classes hold configured values for the mapping services: the config service base
 * address, and the routing service address together with a task runner config.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration;
using Pelravel.Responder.Core.Mapping.Services.Internal.Location;
using Pelravel.Responder.Core.Mapping.Services.Internal.Routing;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Factory;
using MapExtensions = Pelravel.Responder.Core.Mapping.Services.Internal.Extensions.MapExtensions;

namespace Microsoft.Extensions.DependencyInjection;

public class UwmConfigSettings
{
    public string? BaseUrl { get; set; }
}

public class RoutingSettings
{
    public string? RoutingServiceUrl { get; set; }

    /// <summary>
    /// The property is get-only with an initializer, so the runner config exists as soon as the
    /// settings object does and binding can only fill its members.
    /// </summary>
    public Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs.AppSettingsTaskRunnerConfig Runner { get; } = new();
}
