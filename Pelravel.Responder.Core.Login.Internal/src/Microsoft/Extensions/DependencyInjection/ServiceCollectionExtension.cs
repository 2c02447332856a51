/*
 * Registers the login services: the login manager with its queue and session manager, online and
 * PIN authentication, the user info and tokens of the session, PIN provisioning, server and user
 * provisioning, the session timer, inactivity detection, logout, agency info, permissions and the
 * stores they keep. The authentication service is the identity source that the identity part
 * reads lazily and the token source of the gateway calls. Timeouts and the gateway address of
 * the login and agency clients, inactivity, and the identity provider come from the Login,
 * Inactivity and Oidc settings.
 */
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Agency;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.Login.Browser;
using Pelravel.Responder.Core.Login.Inactivity;
using Pelravel.Responder.Core.Login.Internal.Authentication;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;
using Pelravel.Responder.Core.Login.Internal.Authentication.Pin;
using Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo;
using Pelravel.Responder.Core.Login.Internal.Browser;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Login.Internal.Inactivity;
using Pelravel.Responder.Core.Login.Internal.Login;
using Pelravel.Responder.Core.Login.Internal.Logout;
using Pelravel.Responder.Core.Login.Internal.Models.Permissions;
using Pelravel.Responder.Core.Login.Internal.Models.PinInfo;
using Pelravel.Responder.Core.Login.Internal.Models.SessionExpiration;
using Pelravel.Responder.Core.Login.Internal.Models.SessionInfo;
using Pelravel.Responder.Core.Login.Internal.Models.Tokens;
using Pelravel.Responder.Core.Login.Internal.Package;
using Pelravel.Responder.Core.Login.Internal.Permissions;
using Pelravel.Responder.Core.Login.Internal.PinHasher;
using Pelravel.Responder.Core.Login.Internal.PinProvisioning;
using Pelravel.Responder.Core.Login.Internal.ServerProvisioning;
using Pelravel.Responder.Core.Login.Internal.SessionTimer;
using Pelravel.Responder.Core.Login.Internal.UserProvisioning;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Core.Login.Permissions;
using Pelravel.Responder.Core.Login.PinProvisioning;
using Pelravel.Responder.Core.Login.ServerProvisioning;
using Pelravel.Responder.Core.Login.SessionTimer;
using Pelravel.Responder.Core.Login.UserProvisioning;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Gathers every login-part registration into one extension method on the standard service
/// collection.
/// </summary>
public static class ServiceCollectionExtension
{
    /// <summary>
    /// Returns the same collection it was given, so calls can be chained. Several implementations
    /// are listed against the shared ISessionAware, IGlobalStorageComponent, IShutdownAware and
    /// IStorageRepository types as well as their own interfaces, so a consumer that asks for all
    /// registrations of one of those types receives more than one service.
    /// </summary>
    public static IServiceCollection AddLoginComponents(this IServiceCollection services)
    {
        // BindConfiguration ties each options type to the configuration section of the given name.
        // The values are read when the options are resolved, not when this method runs.
        services.AddOptions<LoginSettings>().BindConfiguration("Login");
        services.AddOptions<InactivitySettings>().BindConfiguration("Inactivity");
        services.AddOptions<OidcSettings>().BindConfiguration("Oidc");
        // Both generated clients are given the same selector over LoginSettings.BaseUrl, so login
        // and agency calls go to one gateway address, and changing that setting moves both.
        services.AddBaseAddressConfig<ILoginClient, LoginSettings>(settings => settings.BaseUrl);
        services.AddBaseAddressConfig<IAgencyClient, LoginSettings>(settings => settings.BaseUrl);

        // These stores are registered as singletons, so each service that depends on one of them
        // receives that single registration.
        services.AddSingleton<IUserPinInfoRepository, GlobalUserPinInfoRepository>();
        services.AddSingleton<ISessionInfoRepository, SessionInfoRepository>();
        services.AddSingleton<IUserTokensRepository, UserTokensRepository>();
        services.AddSingleton<ISavedPermissionsRepository, SavedPermissionsRepository>();
        // The expiration and agency-info stores are also listed as IStorageRepository, alongside
        // their own repository interfaces.
        services.AddSingleton<ISessionExpirationRepository, IStorageRepository, SessionExpirationRepository>();
        services.AddSingleton<IAgencyInfoRepository, IStorageRepository, AgencyInfoRepository>();

        // One implementation is listed under three service types: the authentication interface,
        // the token source for gateway calls and the session-aware hook.
        services.AddSingleton<IAuthenticationService, IUserTokensSource, ISessionAware, AuthenticationService>();
        // The method group compiles to a Func that returns the authentication service as an
        // IIdentitySource. A consumer can therefore take the identity before that service is
        // built, and resolution is put off until Value is first read. Lazy's default mode runs the
        // factory only once, even under concurrent reads.
        services.AddSingleton(provider => new Lazy<IIdentitySource>(provider.GetRequiredService<IAuthenticationService>));
        services.AddSingleton<IOidcClientService, OidcClientService>();
        services.AddServiceFactory<IOidcClient>(true);
        services.AddSingleton<ILatestUserInfoService, IGlobalStorageComponent, LatestUserInfoService>();
        services.AddTransientWithServiceFactory<ISessionUserInfo, SessionUserInfo>();
        services.AddSingleton<IPinHasher, Pbkdf2PinHasher>();
        services.AddSingleton<IPinAuthenticationService, PinAuthenticationService>();
        services.AddSingleton<IBrowserInfoService, BrowserInfoService>();

        // The session timer is listed under five service types, among them the internal and the
        // public timer interfaces.
        services.AddSingleton<IInternalSessionTimerService, ISessionTimerService, ISessionAware, IGlobalStorageComponent, SessionTimerService>();
        services.AddSingleton<IInactivityDetectionService, IShutdownAware, ISessionAware, InactivityDetectionService>();
        services.AddSingleton<IPinProvisioningService, ISessionAware, PinProvisioningService>();
        services.AddSingleton<IUserProvisioningService, IUserProvisioningChecker, ISessionAware, UserProvisioningService>();
        services.AddSingleton<IServerProvisioningService, ISessionAware, ServerProvisioningService>();
        services.AddSingleton<IAgencyInfoService, ISessionAware, IGlobalStorageComponent, AgencyInfoService>();
        // PermissionsService serves the login-access, agency-list and permission interfaces from
        // one class, plus the session hook.
        services.AddSingleton<ILoginAccessService, IAvailableAgenciesService, IPermissionService, ISessionAware, PermissionsService>();

        // The queuer is also listed as IShutdownAware, so it takes part in shutdown handling like
        // the inactivity service.
        services.AddSingleton<ILoginQueuer, IShutdownAware, LoginQueuer>();
        services.AddSingleton<ILoginSessionManager, LoginSessionManager>();
        services.AddSingleton<ILogoutService, LogoutService>();
        services.AddSingleton<ILoginManager, LoginManager>();
        return services;
    }
}
