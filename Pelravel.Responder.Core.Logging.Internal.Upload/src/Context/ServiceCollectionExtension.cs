/*
 * Registers the log upload: the settings of the "LogUpload" section (the logging client's base
 * address and the send runner), the logging client on the standard comms handlers with the debug
 * handler after them, the pending task that uploads one log file, and the upload service, which is
 * created at start-up and hears the session.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.GatewayClients.Generated.Logging;
using Pelravel.Responder.Core.Logging.Internal.Upload.LogSender;
using Pelravel.Responder.Core.Logging.Internal.Upload.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Core.Logging.Internal.Upload.Context
{
    public static class ServiceCollectionExtension
    {
        public static IServiceCollection AddLogUploadComponents(this IServiceCollection services)
        {
            services.AddOptions<LogUploadSettings>().BindConfiguration("LogUpload");
            services.AddBaseAddressConfig<ILoggingClient, LogUploadSettings>(settings => settings.BaseUrl);

            services.AddHttpClient<ILoggingClient, LoggingClient>()
                .SetBaseAddress<ILoggingClient>()
                .AddStandardHandlers()
                .AddHttpMessageHandler(() => new DebugLoggingDelegatingHttpHandler());
            services.AddServiceFactory<ILoggingClient>(true);

            services.AddTransientWithParameterizedServiceFactory<LogUploadPendingTask, string>();
            services.AddSingleton<ILogUploadService, IRequiredComponent, ISessionAware, LogUploadService>();

            return services;
        }
    }
}
