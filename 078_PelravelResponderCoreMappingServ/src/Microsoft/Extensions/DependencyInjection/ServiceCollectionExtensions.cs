/*
 * Registers the mapping services as singletons, plus a typed HTTP client for the config service
 * whose base address comes from the bound settings.
 */
using System.Net;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Core.Mapping.Services.Internal.Initialization;
using Pelravel.Responder.Infrastructure.PendingTask.DependencyInjection;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection RegisterCoreMappingServicesInternal(this IServiceCollection services)
    {
        services.AddSingleton<MapInitializer>();

        services.AddHttpClient<IUwmConfigClient, UwmConfigClient>(
                (provider, client) =>
                {
                    UwmConfigSettings options = provider.GetRequiredService<IOptions<UwmConfigSettings>>().Value;
                    // Uri construction throws if BaseUrl is null or not an absolute address, so
                    // bad settings surface when the client is first created.
                    client.BaseAddress = new Uri(options.BaseUrl);
                }
            )
            .ConfigureHttpMessageHandlerBuilder(builder =>
                builder.PrimaryHandler = new HttpClientHandler()
                {
                    AutomaticDecompression = DecompressionMethods.Brotli | DecompressionMethods.GZip,
                    UseCookies = false

                })
            .ConfigurePendingTaskManager();

        // As a singleton, the service keeps its fetched basemap list for the app's lifetime.
        services.AddSingleton<IBasemapService, BasemapService>();

        return services;
    }
}
