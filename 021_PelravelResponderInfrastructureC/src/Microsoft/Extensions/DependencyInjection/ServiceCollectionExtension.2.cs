using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Internal.Http;
using Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers;

namespace Microsoft.Extensions.DependencyInjection;

public static partial class ServiceCollectionExtension
{
    public static IServiceCollection AddCommsInfrastructureComponents(this IServiceCollection services)
    {
        services.AddCommsStatusComponents();
        services.AddHttpHandlerComponents();
        services.AddWebSocketComponents();
        services.AddBaseAddressComponents();
        return services;
    }

    private static IServiceCollection AddHttpHandlerComponents(this IServiceCollection services)
    {
        services.AddSingleton<IHttpHandlerFactory, HttpHandlerFactory>();
        services.AddSingleton<IResilienceConfigurator, ResilienceConfigurator>();
        
        services.AddTransient<CommsStatusDelegatingHttpHandler>();
        services.AddTransient<LoggingDelegatingHttpHandler>();
        services.AddTransient<TraceLoggingDelegatingHttpHandler>();
        services.AddTransient<AccessTokenDelegatingHttpHandler>();
        services.AddTransient<RequestIdDelegatingHttpHandler>();

        return services;
    }
    
    private static IServiceCollection AddBaseAddressComponents(this IServiceCollection services)
    {
        services.AddSingleton<IBaseAddressSource, BaseAddressSource>();

        return services;
    }
}
