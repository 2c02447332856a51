/*
 * Registers the system infrastructure services with the dependency injection container, so that
 * file opening, culture handling and time access are each resolved through their interfaces.
 */
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Files;
using Pelravel.Responder.Infrastructure.System.Internal.Culture;
using Pelravel.Responder.Infrastructure.System.Internal.Files;
using Pelravel.Responder.Infrastructure.System.Internal.Timers;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    /// <summary>
    /// Registers System Infrastructure Components.
    /// </summary>
    public static IServiceCollection AddSystemInfrastructureComponents(this IServiceCollection services)
    {
        // Singleton lifetime means each interface resolves to one shared instance for the
        // container's life.
        services.AddSingleton<IFileOpener, FileOpener>();
        services.AddSingleton<ICultureService, CultureService>();
        services.AddSingleton<ITimeProvider, ResponderTimeProvider>();

        // Returning the same collection lets callers chain further registrations.
        return services;
    }
}
