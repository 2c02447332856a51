/*
 * Creates view models that need one to four model arguments before use. Each overload's constraint
 * ties TViewModel to the IParameterizedViewModel interface of matching arity, so the factory can
 * pass the models straight to that view model's Initialize.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Factories;

public interface IParameterizedViewModelFactory
{
    /// <summary>
    /// TViewModel appears only in the return type, so C# cannot infer it and callers name every
    /// type argument, as in CreateViewModel&lt;TVm, Person&gt;(person).
    /// </summary>
    TViewModel CreateViewModel<TViewModel, TModel>(TModel model)
            where TViewModel : IParameterizedViewModel<TModel>;

    TViewModel CreateViewModel<TViewModel, TModel1, TModel2>(TModel1 model1, TModel2 model2)
            where TViewModel : IParameterizedViewModel<TModel1, TModel2>;

    TViewModel CreateViewModel<TViewModel, TModel1, TModel2, TModel3>(TModel1 model1, TModel2 model2, TModel3 model3)
            where TViewModel : IParameterizedViewModel<TModel1, TModel2, TModel3>;

    TViewModel CreateViewModel<TViewModel, TModel1, TModel2, TModel3, TModel4>(TModel1 model1, TModel2 model2, TModel3 model3, TModel4 model4)
            where TViewModel : IParameterizedViewModel<TModel1, TModel2, TModel3, TModel4>;
}
