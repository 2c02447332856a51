/*
 * Registration shortcuts for Microsoft.Extensions.DependencyInjection that pair services with
 * factory singletons, expose one concrete instance under several interfaces, and wrap services in
 * Lazy<T>. The forwarding helpers register each interface with a lambda that resolves the concrete
 * type from the provider. The concrete type must therefore be registered too, and its lifetime
 * together with the forwarding lifetime decides which instance an interface returns. Factory
 * registrations capture the provider and a required flag and hand both to the factory types. Every
 * method returns the same IServiceCollection so calls can be chained.
 */
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    /// <summary>
    /// <para>Adds a singletons:</para>
    /// <para>- IParameterizedFactory</para>
    /// <para>They'll be configured to use whatever service provider is added in DI</para>
    /// </summary>
    /// <param name="services"></param>
    /// <returns></returns>
    public static IServiceCollection AddUtilInfrastructureComponents(this IServiceCollection services)
    {
        // As a singleton, one ParameterizedFactory is shared by every consumer of
        // IParameterizedFactory.
        return services.AddSingleton<IParameterizedFactory, ParameterizedFactory>();
    }

    #region Factories for instantiating services using IServiceProvider

    /// <summary>
    /// <para>Creates a singleton for the factory that constructs the service using the <see cref="IServiceProvider"/>.</para>
    /// <para>Must register the service BEFORE calling this method - since the service will need to be found by the factory via IServiceProvider.</para>
    /// </summary>
    /// <param name="services"></param>
    /// <typeparam name="T">The Service class whose factory is being declared (not Service interface).</typeparam>
    /// <param name="required">If true, an exception is thrown when the service implementation can't be found/constructed.</param>
    /// <returns></returns>
    public static IServiceCollection AddServiceFactory<T>(this IServiceCollection services, bool required = false)
    {
        // The lambda runs when IFactory<T> is first resolved, not at registration. That single
        // ServiceFactory then keeps the provider and the required flag for as long as the
        // container lives.
        return services.AddSingleton<IFactory<T>>(provider => new ServiceFactory<T>(provider, required));
    }

    public static IServiceCollection AddParameterizedServiceFactory<TResult, TParameter>(this IServiceCollection services, bool required = false)
        where TResult : IParameterized<TParameter>
    {
        // TResult serves as both the exposed type and the implementation.
        return AddParameterizedServiceFactory<TResult, TResult, TParameter>(services, required);
    }

    public static IServiceCollection AddParameterizedServiceFactory<TResultInterface, TResultImplementation, TParameter>(this IServiceCollection services, bool required = false)
        where TResultImplementation : IParameterized<TParameter>, TResultInterface
    {
        // Consumers resolve IParameterizedFactory<TResultInterface, TParameter>, while the
        // implementation type reaches ParameterizedServiceFactory only as a type argument.
        return services.AddSingleton<IParameterizedFactory<TResultInterface, TParameter>>(provider => new ParameterizedServiceFactory<TResultInterface, TResultImplementation, TParameter>(provider, required));
    }

    public static IServiceCollection AddParameterizedServiceFactory<TResultInterface, TResultImplementation, TParameterOne, TParameterTwo>(this IServiceCollection services, bool required = false)
        where TResultImplementation : IParameterized<TParameterOne, TParameterTwo>, TResultInterface
    {
        // Same shape for implementations that take two parameters.
        return services.AddSingleton<IParameterizedFactory<TResultInterface, TParameterOne, TParameterTwo>>(provider => new ParameterizedServiceFactory<TResultInterface, TResultImplementation, TParameterOne, TParameterTwo>(provider, required));
    }

    /// <summary>
    /// For convenience two functions, one for: Required/Not Required
    /// </summary>
    /// <param name="services"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static IServiceCollection AddTransientWithServiceFactory<T>(this IServiceCollection services) where T : class
    {
        // Passing true marks the factory as required. The transient lifetime means the provider
        // builds a new T on every resolve.
        services.AddTransient<T>();
        services.AddServiceFactory<T>(true);
        return services;
    }

    /// <summary>
    /// <para>Adds a <typeparam name="TInterface">Interface</typeparam> and the <typeparam name="TImplementation">Implementation</typeparam>
    /// and an <see cref="IFactory{T}"/> using the <typeparam name="TInterface">Interface</typeparam>.
    /// </para>
    /// </summary>
    /// <param name="services">The service collection</param>
    /// <typeparam name="TInterface">The interface factory for the <typeparam name="TImplementation">Implementation class</typeparam> - must inherit IInterface</typeparam>
    /// <typeparam name="TImplementation">The class whose service will be created by the factory and constructed using the service provider</typeparam>
    public static IServiceCollection AddTransientWithServiceFactory<TInterface, TImplementation>(this IServiceCollection services)
        where TInterface : class where TImplementation : class, TInterface
    {
        // The factory is typed on TInterface, since that is the service key the transient is
        // registered under.
        services.AddTransient<TInterface, TImplementation>();
        services.AddServiceFactory<TInterface>(true);
        return services;
    }

    public static IServiceCollection AddTransientWithParameterizedServiceFactory<TResult, TParameter>(this IServiceCollection services)
        where TResult : class, IParameterized<TParameter>
    {
        // Same pairing for parameterized types: a transient TResult plus a required factory keyed
        // on TResult itself.
        services.AddTransient<TResult>();
        services.AddParameterizedServiceFactory<TResult, TParameter>(true);
        return services;
    }

    public static IServiceCollection AddTransientWithParameterizedServiceFactory<TResult, TParameterOne, TParameterTwo>(this IServiceCollection services)
        where TResult : class, IParameterized<TParameterOne, TParameterTwo>
    {
        // The two-parameter version passes TResult twice to the four-type-argument overload.
        services.AddTransient<TResult>();
        services.AddParameterizedServiceFactory<TResult, TResult, TParameterOne, TParameterTwo>(true);
        return services;
    }

    /// <summary>
    /// <para>Adds a transient service for <typeparam name="TInterface">Interface</typeparam> - <typeparam name="TImplementation">Implementation</typeparam></para>
    /// <para>Also adds a <see cref="IParameterizedFactory{TResult,TParameter}"/></para>
    /// </summary>
    /// <param name="services"></param>
    /// <typeparam name="TResultInterface"></typeparam>
    /// <typeparam name="TResultImplementation"></typeparam>
    /// <typeparam name="TParameter"></typeparam>
    /// <returns></returns>
    public static IServiceCollection AddTransientWithServiceFactory<TResultInterface, TResultImplementation, TParameter>(this IServiceCollection services)
        where TResultInterface : class
        where TResultImplementation : class, TResultInterface, IParameterized<TParameter>
    {
        // The implementation is transient, and the interface is mapped through
        // AddInterfaceToTransient. Every TResultInterface resolve therefore gives a new
        // TResultImplementation, just as resolving TResultImplementation directly gives a new
        // instance each time.
        services.AddTransient<TResultImplementation>();
        services.AddInterfaceToTransient<TResultInterface, TResultImplementation>();
        // required is true here, as in every AddTransientWith helper, while AddServiceFactory and
        // AddParameterizedServiceFactory default it to false.
        services.AddParameterizedServiceFactory<TResultInterface, TResultImplementation, TParameter>(true);
        return services;
    }

    #endregion

    #region Singletons forwarding to existing services

    /// <summary>
    /// <para>Registers <typeparam name="TImplementation">Implementation</typeparam> as a Singleton and associated factory IParameterizedFactory&gt;TImplementation&lt;</para>
    /// <para>Also registers <typeparam name="TInterface">Interface</typeparam> as a Singleton and associated factory using IParameterizedFactory&gt;TInterface&lt;</para>
    /// 
    /// <para>This allows (assuming TImplementation inherits a Parameterized&lt;T&gt; and TInterface) creation of instances "new up" in either way:</para>
    /// <para>IParameterizedFactory.Create&gt;ImplementedInterface&lt;(T)</para>
    /// <para>IParameterizedFactory.Create&gt;Implementation&lt;(T)</para>
    /// <para>
    /// Either will return the same instance, since they're both singletons.
    /// </para>
    /// </summary>
    /// <param name="services"></param>
    /// <typeparam name="TInterface"></typeparam>
    /// <typeparam name="TImplementation"></typeparam>
    /// <returns></returns>
    public static IServiceCollection AddLazySingleton<TInterface, TImplementation>(this IServiceCollection services)
       where TInterface : class
       where TImplementation : class, TInterface
    {
        // The Lazy wrapper resolves by concrete type, so Lazy<TInterface>.Value and a direct
        // TImplementation resolve share one object. Only Lazy<TInterface> is registered for the
        // interface; these two calls do not make TInterface itself resolvable.
        services.AddSingleton<TImplementation>(); // Register the concrete type
        services.AddLazy<TInterface, TImplementation>(); // Register the interface to facilitate lazy instantiation - singletons will still be singletons
        return services;
    }

    /// <summary>
    /// <para>Registers <typeparam name="TInterface">Interface</typeparam> - <typeparam name="TImplementation">TImplementation</typeparam> as a Singleton</para>
    /// It's the same overall as <see cref="AddSingleton{TImplementation, TInterface}"/> 
    /// <para>
    /// Also registers Lazy&gt;TInterface&lt; with Singleton
    /// </para>
    /// </summary>
    /// <param name="services"></param>
    /// <typeparam name="TInterface"></typeparam>
    /// <typeparam name="TImplementation"></typeparam>
    /// <returns></returns>
    public static IServiceCollection AddSingletonWithLazy<TInterface, TImplementation>(this IServiceCollection services)
       where TInterface : class
       where TImplementation : class, TInterface
    {
        services.AddSingleton<TInterface, TImplementation>(); // Register the concrete type
        // Because TInterface maps to the TImplementation singleton, Lazy<TInterface>.Value and a
        // direct TInterface resolve give the same object.
        services.AddLazy<TInterface, TInterface>(); // Register the interface to facilitate lazy instantiation - singletons will still be singletons - Notes - this version is self-mapping
        return services;
    }

    /// <summary>
    /// <para>
    /// Registers a Singleton serivces <typeparam name="TInterface">Interface</typeparam> that passes the <see cref="IServiceProvider"/> to the ctor.
    /// The Lambda returns the Singleton service <typeparam name="TExistingImplementation"/>.
    /// </para>
    /// <para>
    /// This is useful if you already have an existing Singleton Object you don't mind forwarding to - totally SingleTon.
    /// </para>
    /// </summary>
    /// <param name="services"></param>
    /// <typeparam name="TInterface"></typeparam>
    /// <typeparam name="TExistingImplementation"></typeparam>
    /// <returns></returns>
    public static IServiceCollection AddInterfaceToSingleton<TInterface, TExistingImplementation>(this IServiceCollection services)
        where TInterface : class
        where TExistingImplementation : class, TInterface
    {
        // The constraint guarantees the cast succeeds. GetService returns null when
        // TExistingImplementation is not registered. Because this is a singleton, the instance
        // fetched on first resolve is kept even when TExistingImplementation is transient.
        return services.AddSingleton<TInterface>(provider => provider.GetService<TExistingImplementation>() as TInterface);
    }

    public static IServiceCollection AddInterfaceToTransient<TInterface, TExistingImplementation>(this IServiceCollection services)
        where TInterface : class
        where TExistingImplementation : class, TInterface
    {
        // Each resolve calls GetService again, so the interface follows the existing
        // registration's lifetime: a singleton gives the same object, a transient a new one.
        return services.AddTransient<TInterface>(provider => provider.GetService<TExistingImplementation>() as TInterface);
    }

    /// <summary>
    /// <para>Creates a singleton from a ctor parameter in with the implementation class that isn't forwarded to another service.</para>
    /// <para>This allows lazy instantiation of the singleton only step in Ticket or other ctor that is very expensive.</para>
    /// </summary>
    /// <param name="services"></param>
    /// <typeparam name="TInterface"></typeparam>
    /// <typeparam name="TExistingImplementation"></typeparam>
    /// <returns></returns>
    public static IServiceCollection AddLazy<TInterface, TExistingImplementation>(this IServiceCollection services)
       where TInterface : class
       where TExistingImplementation : class, TInterface
    {
        // The Lazy object is built when first requested, but the service is resolved only on the
        // first read of Value. A Lazy<T> built from a delegate runs that delegate at most once,
        // even across threads.
        services.AddSingleton(provider => new Lazy<TInterface>(() => provider.GetService<TExistingImplementation>() as TInterface));
        return services;
    }

    #endregion

    #region Singletons for concrete services and mapping THEIR interfaces to them

    #region Singleton Concrete Service TInterface-1 mapped to it

    /// <summary>
    /// <para>Registers <typeparam name="TInterface1">Interface</typeparam>, <typeparam name="TInterface2">Interface</typeparam> - <typeparam name="TImplementation"></typeparam> as a Singleton instance</para>
    /// </summary>
    /// <param name="services"></param>
    /// <typeparam name="TInterface1"></typeparam>
    /// <typeparam name="TInterface2"></typeparam>
    /// <typeparam name="TImplementation"></typeparam>
    /// <returns></returns>
    public static IServiceCollection AddSingleton<TInterface1, TInterface2, TImplementation>(this IServiceCollection services)
        where TInterface1 : class
        where TInterface2 : class
        where TImplementation : class, TInterface1, TInterface2
    {
        // Each interface forwards to the single TImplementation singleton, so all three types
        // resolve to the same object.
        return
            services
                .AddSingleton<TImplementation>()
                .AddInterfaceToSingleton<TInterface1, TImplementation>()
                .AddInterfaceToSingleton<TInterface2, TImplementation>();
    }

    public static IServiceCollection AddTransient<TInterface1, TInterface2, TImplementation>(this IServiceCollection services)
        where TInterface1 : class
        where TInterface2 : class
        where TImplementation : class, TInterface1, TInterface2
    {
        // Unlike the singleton overload, each resolve of any of these types builds a fresh
        // TImplementation, so two interfaces resolved in one place do not share an object.
        return
            services
                .AddTransient<TImplementation>()
                .AddInterfaceToTransient<TInterface1, TImplementation>()
                .AddInterfaceToTransient<TInterface2, TImplementation>();
    }

    #endregion

    #region Singleton Concrete Service TInterface-3

    /// <summary>
    /// <para>Registers <typeparam name="TInterface1">Interface</typeparam>, <typeparam name="TInterface2">Interface</typeparam>, <typeparam name="TInterface3">Interface</typeparam>, and <typeparam name="TImplementation">Implementation</typeparam> as Singletons</para>
    /// </summary>
    /// <param name="services"></param>
    /// <typeparam name="TInterface1"></typeparam>
    /// <typeparam name="TInterface2"></typeparam>
    /// <typeparam name="TInterface3"></typeparam>
    /// <typeparam name="TImplementation"></typeparam>
    /// <returns></returns>
    public static IServiceCollection AddSingleton<TInterface1, TInterface2, TInterface3, TImplementation>(this IServiceCollection services)
        where TInterface1 : class
        where TInterface2 : class
        where TInterface3 : class
        where TImplementation : class, TInterface1, TInterface2, TInterface3
    {
        // The same forwarding as the two-interface overload, widened to three interfaces over one
        // shared instance.
        return
            services
                .AddSingleton<TImplementation>()
                .AddInterfaceToSingleton<TInterface1, TImplementation>()
                .AddInterfaceToSingleton<TInterface2, TImplementation>()
                .AddInterfaceToSingleton<TInterface3, TImplementation>();
    }

    #endregion

    #region Singleton Concrete Service TInterface-4

    /// <summary>
    /// <para>Registers <typeparam name="TInterface1">Interface</typeparam>, <typeparam name="TInterface2">Interface</typeparam>, <typeparam name="TInterface3">Interface</typeparam>, <typeparam name="TInterface4">Interface</typeparam>, and <typeparam name="TImplementation">Implementation</typeparam> as Singletons</para>
    /// </summary>
    /// <param name="services"></param>
    /// <typeparam name="TInterface1"></typeparam>
    /// <typeparam name="TInterface2"></typeparam>
    /// <typeparam name="TInterface3"></typeparam>
    /// <typeparam name="TInterface4"></typeparam>
    /// <typeparam name="TImplementation"></typeparam>
    /// <returns></returns>
    public static IServiceCollection AddSingleton<TInterface1, TInterface2, TInterface3, TInterface4, TImplementation>(this IServiceCollection services)
        where TInterface1 : class
        where TInterface2 : class
        where TInterface3 : class
        where TInterface4 : class
        where TImplementation : class, TInterface1, TInterface2, TInterface3, TInterface4
    {
        // Four interfaces over one shared TImplementation singleton.
        return
            services
                .AddSingleton<TImplementation>()
                .AddInterfaceToSingleton<TInterface1, TImplementation>()
                .AddInterfaceToSingleton<TInterface2, TImplementation>()
                .AddInterfaceToSingleton<TInterface3, TImplementation>()
                .AddInterfaceToSingleton<TInterface4, TImplementation>();
    }

    #endregion

    #endregion
}
