using Microsoft.Extensions.DependencyInjection.Extensions;
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Client;
using Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Logout;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static void AddIdentityModelOidc(this IServiceCollection services)
    {
        services.AddSingleton<ILogoutClient, LogoutClient>();

        services.AddSingleton<IOidcClient, IdentityModelClient>();
        
        services.AddHttpClient<IOidcClient, IdentityModelClient>((OidcSettings settings) => settings.Authority);
    }
} 
