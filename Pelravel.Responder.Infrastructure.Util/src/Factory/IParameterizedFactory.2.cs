/*
 * Factories for objects built from one or two arguments. The generic-method form constrains the
 * result to IParameterized with the same argument types, while the typed factory interfaces take
 * their arguments directly in Create.
 */
namespace Pelravel.Responder.Infrastructure.Util.Factory;

public interface IParameterizedFactory
{
    TResult Create<TResult, TParameter>(TParameter parameterOne) where TResult : IParameterized<TParameter>;
    
    TResult Create<TResult, TParameterOne, TParameterTwo>(TParameterOne parameterOne, TParameterTwo parameterTwo) where TResult : IParameterized<TParameterOne, TParameterTwo>;
}

public interface IParameterizedFactory<out TResult, in TParameter>
{
    TResult Create(TParameter parameter);
}

public interface IParameterizedFactory<out TResult, in TParameterOne, in TParameterTwo>
{
    TResult Create(TParameterOne parameterOne, TParameterTwo parameterTwo);
}

/// <summary>
/// Lets an already constructed object receive its arguments through Initialize.
/// </summary>
public interface IParameterized<in T>
{
    void Initialize(T parameter);
}

public interface IParameterized<in TOne, in TTwo>
{
    void Initialize(TOne paramOne, TTwo paramTwo);
}
