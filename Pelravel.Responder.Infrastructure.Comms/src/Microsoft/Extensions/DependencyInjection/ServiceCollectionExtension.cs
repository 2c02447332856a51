/*
 * These extensions register typed HTTP clients whose base address comes from settings and give
 * them a stack of message handlers. AddHttpClient first registers an IBaseAddressConfig for the
 * client interface and then calls AddRestClient without standard handlers. SetBaseAddress looks up
 * the address through IBaseAddressSource whenever a client is configured. AddStandardHandlers adds
 * the primary handler, the retry pipeline and the delegating handlers in a fixed order. Each
 * handler is taken from the IHttpHandlerFactory in the service provider when the handler chain is
 * built.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Polly;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ServiceCollectionExtension
    {
        public static IServiceCollection AddBaseAddressConfig<TClientInterface, TSettings>(
            this IServiceCollection services,
            Func<TSettings, string> urlExtractor) where TSettings : class, new()
        {
            // AddSingleton adds a registration rather than replacing one, so each call adds
            // another IBaseAddressConfig alongside earlier ones.
            services.AddSingleton<IBaseAddressConfig>(
                new OptionsBaseAddressConfig<TClientInterface, TSettings>(urlExtractor));

            return services;
        }

        /// <summary>
        /// Registers the typed HTTP client at the base address that the settings give for its
        /// interface.
        /// </summary>
        public static IHttpClientBuilder AddHttpClient<TClientInterface, TClient, TSettings>(
            this IServiceCollection services,
            Func<TSettings, string> urlExtractor)
            where TClientInterface : class where TClient : class, TClientInterface where TSettings : class, new()
        {
            services.AddBaseAddressConfig<TClientInterface, TSettings>(urlExtractor);

            // Passes false, so no handlers are attached here. The caller adds any it needs through
            // the returned builder.
            return services.AddRestClient<TClientInterface, TClient>(false);
        }

        /// <summary>
        /// Registers the typed HTTP client at the base address configured for its interface, with
        /// the standard handlers unless the caller adds its own.
        /// </summary>
        public static IHttpClientBuilder AddRestClient<TClientInterface, TClient>(
            this IServiceCollection services,
            bool addStandardHandlers)
            where TClientInterface : class where TClient : class, TClientInterface
        {
            var builder = services.AddHttpClient<TClientInterface, TClient>().SetBaseAddress<TClientInterface>();

            return addStandardHandlers ? builder.AddStandardHandlers() : builder;
        }

        /// <summary>
        /// Delegating handlers run in the order they are added, with the first one outermost. The
        /// retry handler therefore wraps all the others, and each retry attempt passes again
        /// through authentication, request id, logging, comms status, trace logging and the
        /// dev-tool handler.
        /// </summary>
        public static IHttpClientBuilder AddStandardHandlers(this IHttpClientBuilder builder,
            bool configureMessageHandler = true,
            bool retry = true,
            bool authenticate = true,
            bool addRequestId = true,
            HttpLoggingOption loggingOption = HttpLoggingOption.Full,
            UpdateCommsStatusOption updateCommsStatus = UpdateCommsStatusOption.Always)
        {
            // When the flag is set, the primary handler comes from the registered
            // IFactory<HttpMessageHandler> rather than the default.
            if (configureMessageHandler)
                builder.ConfigurePrimaryHttpMessageHandler(GetHttpMessageHandler);

            // The retry strategy itself is supplied by the resilience configurator that the
            // handler factory returns.
            if (retry)
                builder.AddResilienceHandler("retry", ConfigureRetry);
                
            if (authenticate)
                builder.AddHttpMessageHandler(GetAuthenticatingHandler);

            if (addRequestId)
                builder.AddHttpMessageHandler(GetRequestIdHandler);

            // The one logging option gates both this handler and the trace logging handler below,
            // so None removes both of them.
            if (loggingOption != HttpLoggingOption.None)
                builder.AddHttpMessageHandler(provider => GetLoggingHandler(provider, loggingOption));

            if (updateCommsStatus != UpdateCommsStatusOption.Never)
                builder.AddHttpMessageHandler(provider => GetCommStatusHandler(provider, updateCommsStatus));

            // Trace logging sits just inside the comms status handler, so it sees the request
            // after all outer handlers have changed it.
            if (loggingOption != HttpLoggingOption.None)
                builder.AddHttpMessageHandler(GetTraceLoggingHandler);

            // This handler is added whatever the flags are, and it is the innermost delegating
            // handler.
            builder.AddHttpMessageHandler(provider => GetDelegatingHandlerFactory(provider).CreateConnectionStatusDevToolHandler());

            return builder;
        }

        private static void ConfigureRetry(ResiliencePipelineBuilder<HttpResponseMessage> builder, Microsoft.Extensions.Http.Resilience.ResilienceHandlerContext context)
        {
            var configurator = GetResilienceConfigurator(context.ServiceProvider);
            configurator.AddRetry(builder);
        }

        public static IHttpClientBuilder SetBaseAddress<TClientInterface>(this IHttpClientBuilder builder)
        {
            // The callback runs each time a client is configured, so the address is looked up then
            // rather than at registration.
            builder.ConfigureHttpClient((serviceProvider, client) =>
            {
                client.BaseAddress = GetBaseAddress<TClientInterface>(serviceProvider);
            });

            return builder;
        }

        private static Uri GetBaseAddress<TClientInterface>(IServiceProvider serviceProvider)
        {
            // GetRequiredService throws if no IBaseAddressSource is registered, so client creation
            // fails without one.
            var baseAddressSource = serviceProvider.GetRequiredService<IBaseAddressSource>();

            return baseAddressSource.GetBaseAddress<TClientInterface>();
        }

        private static DelegatingHandler GetAuthenticatingHandler(IServiceProvider serviceProvider)
        {
            var handlerFactory = GetDelegatingHandlerFactory(serviceProvider);

            return handlerFactory.CreateAuthenticationHandler();
        }

        private static DelegatingHandler GetCommStatusHandler(IServiceProvider serviceProvider,
            UpdateCommsStatusOption updateOption)
        {
            var handlerFactory = GetDelegatingHandlerFactory(serviceProvider);

            return handlerFactory.CreateCommsStatusHandler(updateOption);
        }

        private static DelegatingHandler GetLoggingHandler(IServiceProvider serviceProvider,
            HttpLoggingOption loggingOption)
        {
            var handlerFactory = GetDelegatingHandlerFactory(serviceProvider);

            return handlerFactory.CreateLoggingHandler(loggingOption);
        }

        private static DelegatingHandler GetTraceLoggingHandler(IServiceProvider serviceProvider)
        {
            var handlerFactory = GetDelegatingHandlerFactory(serviceProvider);

            return handlerFactory.CreateTraceLoggingHandler();
        }        
        
        private static DelegatingHandler GetRequestIdHandler(IServiceProvider serviceProvider)
        {
            var handlerFactory = GetDelegatingHandlerFactory(serviceProvider);

            return handlerFactory.CreateRequestIdHandler();
        }


        private static IHttpHandlerFactory GetDelegatingHandlerFactory(IServiceProvider serviceProvider)
        {
            // Every handler helper goes through this lookup, which throws if no
            // IHttpHandlerFactory is registered.
            return serviceProvider.GetRequiredService<IHttpHandlerFactory>();
        }

        private static HttpMessageHandler GetHttpMessageHandler(IServiceProvider serviceProvider)
        {
            // Calls Create each time the client factory builds a primary handler.
            return
                serviceProvider.GetRequiredService<IFactory<HttpMessageHandler>>().Create();
        }

        private static IResilienceConfigurator GetResilienceConfigurator(IServiceProvider serviceProvider)
        {
            var handlerFactory = GetDelegatingHandlerFactory(serviceProvider);
            return handlerFactory.GetResilienceConfigurator();
        }
    }
}
