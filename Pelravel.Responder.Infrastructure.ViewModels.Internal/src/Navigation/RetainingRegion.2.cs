namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using IServiceProvider = System.IServiceProvider;

/// <inheritdoc />
public class RetainingRegion : BaseRegion, IMultiRegion {
  private readonly ObservableCollection<IViewModel> _viewModels;

  /// <summary>
  ///   Constructs an instance of the <see cref="RetainingRegion"/> class
  /// </summary>
  /// <param name="services">The service provider to grab resources from</param>
  /// <param name="name">The name of this region</param>
  public RetainingRegion(IServiceProvider services, string name) 
    : base(services, name, new RegionCreationOptions(false, false)) {
    _viewModels = [];
  }

  /// <inheritdoc />
  public ICollection<IViewModel> ViewModels => _viewModels;

  /// <inheritdoc />
  public override bool CanGoBack => _viewModels.Count > 1;

  /// <inheritdoc />
  public override void GoBack() {
    if (!CanGoBack) {
      return;
    }

    RemoveCurrent();
    Current = _viewModels.LastOrDefault();
  }

  /// <inheritdoc />
  public override void Navigate<T>() =>
    Navigate<T>(new NavigationParameters());

  /// <inheritdoc />
  public override void Navigate<T>(NavigationParameters param) =>
    Navigate(CreateViewModel<T>, param);

  /// <summary>
  ///   Navigates to the given <see cref="T"/> with the given navigation <see
  ///   cref="param"/>eters, optionally returning the newly instantiated view model in the
  ///   <see cref="out newViewModel"/> parameter.
  /// </summary>
  /// <param name="viewModelFactory">
  ///   A function to create the new <see cref="IViewModel"/> instance, which must be of
  ///   type <see cref="T"/>
  /// </param>
  /// <param name="parameters">Any navigation parameters to pass</param>
  /// <typeparam name="T">
  ///   The type of the view model to navigate to. If a view model of that type already
  ///   exists, that view model will be used instead of creating a new instance.
  /// </typeparam>
  private void Navigate<T>(
    Func<T> viewModelFactory, NavigationParameters? parameters = null
  ) where T : IViewModel {
    var previous = Current;
    try {
      if (AreTypesEqual<T>(Current)) {
        if (IsNavigationTarget(Current, parameters)) {
          NavigateCurrent(parameters);
        }
        else {
          ReplaceCurrent(viewModelFactory(), parameters);
        }
      }
      else {
        NavigateNewViewModel(viewModelFactory(), parameters);
      }
    }
    catch (Exception e) {
      Logger.LogError(
        e, "Error navigating to entry {TypeName} in region {Name}", typeof(T).Name, Name
      );
      ToastNotificationService.ShowError(Resources.Infrastructure_NavigationError);
      if (!ReferenceEquals(Current, previous))
        GoBack();
    }
  }

  private void NavigateNewViewModel<T>(T viewModel, NavigationParameters? parameters = null)
    where T : IViewModel {
    if (IsTransient(Current)) {
      _viewModels.Remove(Current);
    }

    _viewModels.Add(viewModel);
    Current = viewModel;
    NavigateCurrent(parameters);
  }

  private void RemoveCurrent() {
    if (Current is not null) {
      if (Current is INavigationAware ina) {
        ina.OnNavigatingFrom(this);
      }
      DestroyViewModel(Current);
      _viewModels.Remove(Current);
    }
  }

  private void ReplaceCurrent<T>(T viewModel, NavigationParameters? parameters = null)
    where T : IViewModel {
    RemoveCurrent();
    NavigateNewViewModel(viewModel, parameters);
  }

  private void NavigateCurrent(NavigationParameters? parameters = null) {
    if (Current is INavigationAware ina) {
      ina.OnNavigatedTo(this, parameters ?? new NavigationParameters());
    }
  }

  private static bool AreTypesEqual<T>(IViewModel viewModel) =>
    viewModel is not null && viewModel.GetType() == typeof(T);

  /// <inheritdoc />
  protected override void OnCurrentChanged(IViewModel? navigationFrom, IViewModel? navigationTo) =>
    RaiseNavigated(new NavigationEventArgs(navigationFrom, navigationTo));

  /// <inheritdoc />
  public override void ClearRegion() {
    _viewModels.ForEach(DestroyViewModel);
    _viewModels.Clear();
    Current = null;
  }

  private void DestroyViewModel(IViewModel vm) {
    if (vm is IDestructible viewModelToRemove) {
      viewModelToRemove.Destroy();
    }
  }

  private T CreateViewModel<T>() where T : IViewModel =>
    Services.GetRequiredService<T>();
}
