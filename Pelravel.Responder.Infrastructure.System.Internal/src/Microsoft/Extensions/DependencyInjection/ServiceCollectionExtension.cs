/*
 * Registers the file opener, culture service and time provider as single shared instances. The
 * namespace lets callers use this extension without another using.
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
  ///   Add system infrastructure components to the service container.
  /// </summary>
  public static IServiceCollection AddSystemInfrastructureComponents(this IServiceCollection services)
  {
    services.AddSingleton<IFileOpener, FileOpener>();
    services.AddSingleton<ICultureService, CultureService>();
    // Registered here only under ITimeProvider, and the container supplies the logger factory it
    // needs.
    services.AddSingleton<ITimeProvider, ResponderTimeProvider>();
    return services;
  }
}
