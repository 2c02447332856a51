using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration;
using Pelravel.Responder.Core.Mapping.Services.Auth;
using Pelravel.Responder.Core.Mapping.Services.Internal.Auth;
using Pelravel.Responder.Core.Mapping.Services.Internal.Geocoding;
using Pelravel.Responder.Core.Mapping.Services.Internal.Location;
using Pelravel.Responder.Core.Mapping.Services.Internal.Mapping.ViewModels;
using Pelravel.Responder.Core.Mapping.Services.Internal.Routing;
using Pelravel.Responder.Core.Mapping.Services.Internal.SearchLayers;
using Pelravel.Responder.Core.Mapping.Services.Internal.SearchLayers.Settings;
using Pelravel.Responder.Core.Mapping.Services.Internal.Search;
using Pelravel.Responder.Core.Mapping.Services.Internal.Search.Remote.Features;
using Pelravel.Responder.Core.Mapping.Services.Internal.Search.Remote;
using Pelravel.Responder.Core.Mapping.Services.Internal.Search.Remote.Features.Settings;
using Pelravel.Responder.Core.Mapping.Services.Internal.Search.Remote.Pois;
using Pelravel.Responder.Core.Mapping.Services.Internal.Search.Remote.Pois.Settings;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Mapping.ViewModels;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Services.SearchLayers;
using Pelravel.Responder.Core.Mapping.Services.SearchLayers.Settings;
using Pelravel.Responder.Core.Mapping.Services.Search;
using Pelravel.Responder.Core.Mapping.Services.Search.Remote.Features;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Core.Mapping.Services.Search.Remote;
using Pelravel.Responder.Core.Mapping.Services.Search.Remote.Features.Settings;
using Pelravel.Responder.Core.Mapping.Services.Search.Remote.Pois;
using Pelravel.Responder.Core.Mapping.Services.Search.Remote.Pois.Settings;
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

    public Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs.AppSettingsTaskRunnerConfig Runner { get; } = new();
}
