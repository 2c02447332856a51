/*
 * Resolves the requested type straight from the service provider and calls Initialize with one or
 * two arguments before returning it.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Pelravel.Responder.Infrastructure.Util.Factory;

public class ParameterizedFactory(IServiceProvider serviceProvider) : IParameterizedFactory
{
    public TResult Create<TResult, TParameter>(TParameter parameter) where TResult : IParameterized<TParameter>
    {
        // GetRequiredService throws InvalidOperationException when TResult is not registered, so
        // the result is never null.
        var instance = serviceProvider.GetRequiredService<TResult>();
        instance.Initialize(parameter);
        return instance;
    }

    public TResult Create<TResult, TParameterOne, TParameterTwo>(TParameterOne parameterOne, TParameterTwo parameterTwo) where TResult : IParameterized<TParameterOne, TParameterTwo>
    {
        var instance = serviceProvider.GetRequiredService<TResult>();
        instance.Initialize(parameterOne, parameterTwo);
        return instance;
    }
}
