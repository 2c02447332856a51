/*
 * Registers the identity services: the user and global sessions, the register and notifier that
 * reach every session-aware component, and the identity source that resolves the real source
 * (a Lazy<IIdentitySource> handed in by the login part) on first use.
 */
using Pelravel.Responder.Infrastructure.Identity.Internal.Session;
using Pelravel.Responder.Infrastructure.Identity.Internal.User;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddIdentityInfrastructureComponents(this IServiceCollection services)
    {
        services.AddSingleton<IUserSessionService, UserSessionService>();
        services.AddSingleton<IGlobalSessionService, GlobalSessionService>();
        services.AddSingleton<ISessionAwareRegister, SessionAwareRegister>();
        services.AddSingleton<ISessionAwareCollection, SessionAwareCollection>();
        // The notifier reaches the collection lazily, so session-aware components may themselves
        // depend on the notifier.
        services.AddLazy<ISessionAwareCollection, ISessionAwareCollection>();
        services.AddSingleton<ISessionAwareNotifier, SessionAwareNotifier>();
        services.AddSingleton<IIdentitySource, LazyIdentitySource>();
        return services;
    }
}
