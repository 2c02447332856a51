/*
 * Registers the online sign-in through IdentityModel.OidcClient: the OIDC client as a typed HTTP
 * client at the identity provider's address (the Authority of the Oidc settings), the logout client,
 * and the factory of the sign-in browsers.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client;
using Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client.Browser;
using Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Logout;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static void AddIdentityModelOidc(this IServiceCollection services)
    {
        services.AddSingleton<ILogoutClient, LogoutClient>();
        services.AddSingleton<IOidcBrowserFactory, OidcBrowserFactory>();

        services.AddSingleton<IOidcClient, IdentityModelClient>();
        
        services.AddHttpClient<IOidcClient, IdentityModelClient, OidcSettings>((OidcSettings settings) => settings.Authority);
    }
} 
