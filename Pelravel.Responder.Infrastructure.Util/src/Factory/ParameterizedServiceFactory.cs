/*
 * Builds objects that need runtime values. The implementation type is resolved through the base
 * ServiceFactory, initialized with the given arguments, and returned as its interface type. The
 * implementation type itself, not the interface, must be registered, and the required flag chooses
 * between a lookup that throws and one that returns null.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Pelravel.Responder.Infrastructure.Util.Factory;

public class ParameterizedServiceFactory<TResultInterface, TResultImplementation, TParameter>(
    IServiceProvider serviceProvider, bool required = false
) : ServiceFactory<TResultImplementation>(serviceProvider, required),
    IParameterizedFactory<TResultInterface, TParameter> where TResultImplementation : IParameterized<TParameter>, TResultInterface
{
    public TResultInterface Create(TParameter parameter)
    {
        // The lifetime the container registered decides whether this is a new object. With a
        // shared lifetime, every call runs Initialize again on the same instance.
        var instance = Create();

        instance?.Initialize(parameter);

        return instance;
    }
}

public class ParameterizedServiceFactory<TResultInterface, TResultImplementation, TParameterOne, TParameterTwo>(
    IServiceProvider serviceProvider, bool required = false
) : ServiceFactory<TResultImplementation>(serviceProvider, required),
    IParameterizedFactory<TResultInterface, TParameterOne, TParameterTwo> where TResultImplementation : IParameterized<TParameterOne, TParameterTwo>, TResultInterface
{
    public TResultInterface Create(TParameterOne parameterOne, TParameterTwo parameterTwo)
    {
        var instance = Create();

        instance?.Initialize(parameterOne, parameterTwo);

        return instance;
    }
}
