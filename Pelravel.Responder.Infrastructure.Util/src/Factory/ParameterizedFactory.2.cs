/*
 * Resolves a service of the requested type from the provider and calls its Initialize with one or
 * two arguments, so one factory serves any IParameterized type chosen per call. Unlike
 * ServiceFactory, resolution always uses GetRequiredService, which throws when the type is not
 * registered.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Pelravel.Responder.Infrastructure.Util.Factory;

public class ParameterizedFactory : IParameterizedFactory
{
    private readonly IServiceProvider _serviceProvider;

    public ParameterizedFactory(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public TResult Create<TResult, TParameter>(TParameter parameter) 
        where TResult : IParameterized<TParameter>
    {
        // A transient registration yields a fresh instance per call; with a singleton or scoped
        // registration, Initialize is called again on the same shared instance.
        var service = _serviceProvider.GetRequiredService<TResult>();
        service.Initialize(parameter);
        return service;
    }

    public TResult Create<TResult, TParameterOne, TParameterTwo>(TParameterOne parameterOne, TParameterTwo parameterTwo) 
        where TResult : IParameterized<TParameterOne, TParameterTwo>
    {
        var service = _serviceProvider.GetRequiredService<TResult>();
        service.Initialize(parameterOne, parameterTwo);
        return service;
    }
}
