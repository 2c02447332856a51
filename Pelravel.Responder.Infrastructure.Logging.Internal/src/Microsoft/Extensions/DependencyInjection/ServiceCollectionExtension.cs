/*
 * Registers LoggingService as the single container-wide ILoggingService instance.
 */
using Infrastructure.Logging.Internal;
using JetBrains.Annotations;
using Pelravel.Responder.Infrastructure.Logging;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    [PublicAPI]
    public static IServiceCollection AddLoggingInfrastructureComponents(this IServiceCollection services)
    {
        services.AddSingleton<ILoggingService, LoggingService>();
        // Returns the same collection so further registrations can be chained onto this call.
        return services;
    }
}
