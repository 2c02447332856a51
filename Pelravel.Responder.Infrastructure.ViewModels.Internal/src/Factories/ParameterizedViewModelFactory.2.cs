/*
 * Builds view models that need model data. Each public overload resolves the view model from the
 * service provider and passes one, two or three values to the matching Initialize overload. It
 * then returns the view model.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Factories;

using System;

using Pelravel.Responder.Infrastructure.ViewModels.Factories;

using Microsoft.Extensions.DependencyInjection;


/// <inheritdoc />
public class ParameterizedViewModelFactory(
  IServiceProvider serviceProvider
) : IParameterizedViewModelFactory {
  private readonly IServiceProvider _serviceProvider = serviceProvider;

  /// <inheritdoc />
  public TViewModel CreateViewModel<TViewModel, TModel>(TModel model)
    where TViewModel : IParameterizedViewModel<TModel> {
    var viewModel = CreateViewModel<TViewModel>();
    // Initialize runs after construction, so the view model's constructor cannot rely on the model
    // being set.
    viewModel.Initialize(model);
      
    return viewModel;
  }

  /// <inheritdoc />
  public TViewModel CreateViewModel<TViewModel, TModel1, TModel2>(
    TModel1 model1, TModel2 model2
  ) where TViewModel : IParameterizedViewModel<TModel1, TModel2> {
    var viewModel = CreateViewModel<TViewModel>();
    viewModel.Initialize(model1, model2);
      
    return viewModel;
  }

  /// <inheritdoc />
  public TViewModel CreateViewModel<TViewModel, TModel1, TModel2, TModel3>(
    TModel1 model1, TModel2 model2, TModel3 model3
  ) where TViewModel : IParameterizedViewModel<TModel1, TModel2, TModel3> {
    var viewModel = CreateViewModel<TViewModel>();
    viewModel.Initialize(model1, model2, model3);

    return viewModel;
  }
    
  /// <summary>
  /// GetRequiredService throws for an unregistered type instead of returning null. Whether each
  /// call yields a new instance depends on how the type is registered.
  /// </summary>
  private TViewModel CreateViewModel<TViewModel>() =>
    _serviceProvider.GetRequiredService<TViewModel>();
}
