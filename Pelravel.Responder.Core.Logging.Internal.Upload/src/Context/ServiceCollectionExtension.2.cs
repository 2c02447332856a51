/*
 * Registers the log upload services in the dependency container. A logging client factory is
 * wrapped so that each client it creates gets the base URL from LogUploadSettings. A factory
 * creates scoped upload tasks, each with a string argument. The startup initializer and the upload
 * service are singletons. The default client pipeline gets a debug logging handler, and the
 * pending-task runner factory is configured from the SendRunner section of the same settings.
 */
using Pelravel.Responder.Core.Logging.Internal.Upload.LogSender;
using Pelravel.Responder.Core.Logging.Internal.Upload.Logging;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.GatewayClients;
using Pelravel.Responder.Core.GatewayClients.Generated.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;
using Pelravel.Responder.Infrastructure.Startup;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.Util.Options;

namespace Pelravel.Responder.Core.Logging.Internal.Upload.Context
{
    public static class ServiceCollectionExtension
    {
        public static IServiceCollection AddLogSenderServices(this IServiceCollection services)
        {
            // TryAdd keeps any ClientFactory already registered; the configured factory below
            // resolves whichever one is present.
            services.TryAddSingleton<ClientFactory<ILoggingClient>>();

            // Selector handed to GetConfiguration so that only the base URL is read from
            // LogUploadSettings.
            static string GetBaseUrl(LogUploadSettings settings) => settings.BaseUrl;
            services.AddSingleton<IFactory<ILoggingClient>>(serviceProvider =>
                new ClientConfiguredFactory<ILoggingClient>(
                    serviceProvider.GetRequiredService<ClientFactory<ILoggingClient>>(),
                    new ClientConfigurationSettings(serviceProvider.GetConfiguration<LogUploadSettings, string>(GetBaseUrl))));

            services.AddScoped<LogUploadPendingTask>();
            // The upload service calls Create on this with a file path, and each call yields a
            // LogUploadPendingTask for that path.
            services.AddSingleton<IParameterizedFactory<LogUploadPendingTask, string>>(serviceProvider => new ScopedParameterizedFactory<LogUploadPendingTask, string>(serviceProvider));

            services.AddSingleton<IStartUpComponentInitializer, LogUploadStartUpComponentInitializer>();
            services.AddSingleton<ILogUploadService, LogUploadService>();

            // The name comes from ClientFactory, so the debug handler is added to the pipeline
            // that factory uses.
            services.AddHttpClient(ClientFactory<ILoggingClient>.DefaultClientPipelineName)
                .AddHttpMessageHandler(() => new DebugLoggingDelegatingHttpHandler());

            services.RegisterConfiguredPendingTaskRunnerFactory<LogUploadSettings>(config => config.SendRunner);

            return services;
        }
    }
}
