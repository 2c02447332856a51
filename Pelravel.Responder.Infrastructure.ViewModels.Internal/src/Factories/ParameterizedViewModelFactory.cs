/*
 * Builds view models from the service container and passes them one to four models through
 * Initialize before returning them. Every overload uses the same private resolver, so the
 * constructor has already run before Initialize supplies the models. If the registration hands out
 * a shared instance, each call initializes that instance again.
 */
#region Using Directives

using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;

#endregion

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Factories;

public class ParameterizedViewModelFactory : IParameterizedViewModelFactory
{
    #region Constructors

    public ParameterizedViewModelFactory(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    #endregion

    #region IParameterizedViewModelFactory members

    public TViewModel CreateViewModel<TViewModel, TModel>(TModel model)
        where TViewModel : IParameterizedViewModel<TModel>
    {
        // GetRequiredService throws InvalidOperationException when the view model type is not
        // registered.
        var vm = CreateViewModel<TViewModel>();

        // Initialize runs before the return, so callers never receive a view model without its
        // model.
        vm.Initialize(model);
        return vm;
    }

    public TViewModel CreateViewModel<TViewModel, TModel1, TModel2>(TModel1 model1, TModel2 model2)
        where TViewModel : IParameterizedViewModel<TModel1, TModel2>
    {
        var vm = CreateViewModel<TViewModel>();

        vm.Initialize(model1, model2);
        return vm;
    }

    public TViewModel CreateViewModel<TViewModel, TModel1, TModel2, TModel3>(TModel1 model1, TModel2 model2,
        TModel3 model3)
        where TViewModel : IParameterizedViewModel<TModel1, TModel2, TModel3>
    {
        var vm = CreateViewModel<TViewModel>();

        vm.Initialize(model1, model2, model3);
        return vm;
    }

    public TViewModel CreateViewModel<TViewModel, TModel1, TModel2, TModel3, TModel4>(TModel1 model1, TModel2 model2,
        TModel3 model3,
        TModel4 model4)
        where TViewModel : IParameterizedViewModel<TModel1, TModel2, TModel3, TModel4>
    {
        var vm = CreateViewModel<TViewModel>();

        vm.Initialize(model1, model2, model3, model4);
        return vm;
    }

    #endregion

    /// <summary>
    /// Has no constraint on TViewModel, so any registered type resolves; the public overloads'
    /// constraints decide which Initialize can be called.
    /// </summary>
    private TViewModel CreateViewModel<TViewModel>()
    {
        return _serviceProvider.GetRequiredService<TViewModel>();
    }

    private readonly IServiceProvider _serviceProvider;
}
