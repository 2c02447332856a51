/*
 * Declares a factory that creates view models taking one, two or three model arguments. Each
 * overload is constrained to the matching IParameterizedViewModel interface, whose Initialize
 * accepts those same models. Only the three-model interface also requires IViewModel and
 * INotifyPropertyChanged.
 */
using System.ComponentModel;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Factories;

public interface IParameterizedViewModelFactory
{
    TViewModel CreateViewModel<TViewModel, TModel>(TModel model)
        where TViewModel : IParameterizedViewModel<TModel>;
    TViewModel CreateViewModel<TViewModel, TModel1, TModel2>(TModel1 model1, TModel2 model2)
        where TViewModel : IParameterizedViewModel<TModel1, TModel2>;
    TViewModel CreateViewModel<TViewModel, TModel1, TModel2, TModel3>(TModel1 model1, TModel2 model2, TModel3 model3)
        where TViewModel : IParameterizedViewModel<TModel1, TModel2, TModel3>;
}

/// <summary>
/// The in modifier makes the model type contravariant, so a view model initialised with a base type
/// also satisfies the interface for a derived type.
/// </summary>
public interface IParameterizedViewModel<in TModel>
{
    void Initialize(TModel model);
}

public interface IParameterizedViewModel<in TModel1, in TModel2>
{
    void Initialize(TModel1 model1, TModel2 model2);
}

public interface IParameterizedViewModel<in TModel1, in TModel2, in TModel3> : IViewModel, INotifyPropertyChanged
{
    void Initialize(TModel1 model1, TModel2 model2, TModel3 model3);
}
