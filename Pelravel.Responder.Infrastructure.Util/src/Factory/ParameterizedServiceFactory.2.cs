/*
 * Builds an implementation from the service provider through the ServiceFactory base, then passes
 * it one or two setup parameters before returning it as its interface type. The constraint that
 * the implementation is both IParameterized and the interface lets the same object be initialized
 * and returned without a cast. Initialize always runs before the caller sees the instance.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Pelravel.Responder.Infrastructure.Util.Factory;

public class ParameterizedServiceFactory<TResultInterface, TResultImplementation, TParameter> : ServiceFactory<TResultImplementation>, IParameterizedFactory<TResultInterface, TParameter>
    where TResultImplementation : IParameterized<TParameter>, TResultInterface
{
    public ParameterizedServiceFactory(IServiceProvider serviceProvider, bool required = false) : base(serviceProvider, required)
    {
    }

    public TResultInterface Create(TParameter parameter)
    {
        // Create() comes from ServiceFactory, so whether a missing registration throws here
        // depends on the required flag given to the constructor.
        var result = Create();
        result?.Initialize(parameter);
        return result;
    }
}

public class ParameterizedServiceFactory<TResultInterface, TResultImplementation, TParameterOne, TParameterTwo> 
    : ServiceFactory<TResultImplementation>, IParameterizedFactory<TResultInterface, TParameterOne, TParameterTwo>
    where TResultImplementation : IParameterized<TParameterOne, TParameterTwo>, TResultInterface
{
    public ParameterizedServiceFactory(IServiceProvider serviceProvider, bool required = false) : base(serviceProvider, required)
    {
    }

    public TResultInterface Create(TParameterOne parameterOne, TParameterTwo parameterTwo)
    {
        var result = Create();
        result?.Initialize(parameterOne, parameterTwo);
        return result;
    }
}
