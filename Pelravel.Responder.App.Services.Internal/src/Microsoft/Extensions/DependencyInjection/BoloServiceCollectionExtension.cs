/*
 * Registers the BOLO services: the store of the user's bolos and the service that keeps them in
 * step with the stream, which loads them when a session starts.
 */
using Pelravel.Responder.App.Services.Bolo.Services;
using Pelravel.Responder.App.Services.Internal.Bolo.Repositories;
using Pelravel.Responder.App.Services.Internal.Bolo.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Microsoft.Extensions.DependencyInjection;

public static class BoloServiceCollectionExtension
{
    public static IServiceCollection AddBoloServiceComponents(this IServiceCollection services)
    {
        services.AddSingleton<IBoloRepository, BoloRepository>();
        services.AddSingleton<IBoloService, ISessionAware, BoloService>();

        return services;
    }
}
