/*
 * Registers Serilog as the program's logger behind Microsoft.Extensions.Logging, and as Serilog's
 * static logger that the logging service closes: every event enriched with the agency, host,
 * device, session, user, environment, version and user id, and written to the log file, which
 * starts with global storage.
 */
using Pelravel.Responder.Core.Logging.Internal.Serilog.Context;
using Pelravel.Responder.Core.Logging.Internal.Serilog.Sinks;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Serilog;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddSerilogComponents(this IServiceCollection services)
    {
        services.AddSingleton<LogFileSink>();
        services.AddSingleton<IGlobalStorageComponent, LogFileStorageComponent>();
        services.AddSerilog((provider, configuration) => configuration
            .Enrich.WithAgency()
            .Enrich.WithHostname()
            .Enrich.WithDeviceId()
            .Enrich.WithAppSessionId()
            .Enrich.WithUser()
            .Enrich.WithEnvironment()
            .Enrich.WithAppVersion()
            .Enrich.WithOid()
            .WriteTo.Sink(provider.GetRequiredService<LogFileSink>()));
        return services;
    }
}
