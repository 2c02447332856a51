/*
 * Registers the camera services as singletons and the camera REST client with its handler chain.
 * AddCameraServiceComponents first runs AddCameraRestServiceComponents, which registers the three
 * handler types as transient, binds ISyriRioG3Client to SyriRioG3Client behind those handlers, and
 * adds a factory for the client. It then adds the singleton services.
 */
namespace Microsoft.Extensions.DependencyInjection
{
    using Microsoft.Extensions.Http;

    using Pelravel.Responder.Core.Camera.Services;
    using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
    using Pelravel.Responder.Core.Camera.Services.Internal.Logging;
    using Pelravel.Responder.Core.Camera.Services.Internal.Services;
    using Pelravel.Responder.Core.Camera.Services.Internal.Services.Tagging;
    using Pelravel.Responder.Core.Camera.Services.Tagging;
    using Pelravel.Responder.Infrastructure.Comms.Http;
    using Pelravel.Responder.Infrastructure.Identity.Session;

    using System;
    using System.Net.Http;

    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Returns the same collection so that calls can be chained.
        /// </summary>
        public static IServiceCollection AddCameraServiceComponents(this IServiceCollection services)
        {
            AddCameraRestServiceComponents(services);
            services.AddSingleton<ICameraService, ISessionAware, CameraService>();
            services.AddSingleton<ICameraThumbnailClient, CameraThumbnailClient>();
            services.AddSingleton<ICameraContext, CameraContext>();
            services.AddSingleton<ICameraWebSocketService, CameraWebSocketService>();
            services.AddSingleton<ICameraTagsFormFactory, CameraTagsFormFactory>();
            services.AddSingleton<ICameraTaggingService, CameraTaggingService>();
            services.AddSingleton<ICameraTokenSource, CameraTokenSource>();
            return services;
        }

        private static IServiceCollection AddCameraRestServiceComponents(this IServiceCollection services)
        {
            // Handlers added by type are resolved anew for each handler chain the HTTP client
            // factory builds, which is why they are registered as transient.
            services.AddTransient<NoCertificateValidationHttpClientHandler>();
            services.AddTransient<CameraTraceLoggingDelegatingHttpHandler>();
            services.AddTransient<CameraAuthorizationHttpHandler>();
            // Handlers run in the order they are added: authorization, then standard logging, then
            // trace logging, then the primary handler. Both logging steps therefore see the
            // request after authorization has handled it.
            services.AddRestClient<ISyriRioG3Client, SyriRioG3Client>(false)
                .AddHttpMessageHandler<CameraAuthorizationHttpHandler>()
                .AddHttpMessageHandler(GetStandardLoggingDelegatingHandler)
                .AddHttpMessageHandler<CameraTraceLoggingDelegatingHttpHandler>()
                .ConfigurePrimaryHttpMessageHandler<NoCertificateValidationHttpClientHandler>();
            services.AddServiceFactory<ISyriRioG3Client>(true);
            return services;
        }

        /// <summary>
        /// Builds a fresh logging handler with HttpLoggingOption.Full each time the factory calls
        /// it for a chain.
        /// </summary>
        private static DelegatingHandler GetStandardLoggingDelegatingHandler(IServiceProvider serviceProvider)
        {
            return serviceProvider.GetRequiredService<IHttpHandlerFactory>()
                .CreateLoggingHandler(HttpLoggingOption.Full);
        }
    }
}
