/*
 * Keeps one view model instance per type alive in the region and switches the current view model
 * among them without any back history. Navigating to a type reuses the first kept instance of that
 * type, or resolves one from the container and keeps it. The view model then becomes current and
 * receives OnNavigatedTo. The view model that is replaced gets OnNavigatingFrom, and a Navigated
 * event reports the change. Clearing destroys every kept view model and leaves the region with no
 * current view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public class MultiRegion : BaseRegion, IMultiRegion
{
    private readonly ObservableCollection<IViewModel> _viewModels;

    public ICollection<IViewModel> ViewModels => _viewModels;

    public MultiRegion(IServiceProvider services, string name) : base(services, name, new RegionCreationOptions(false, false))
    {
        _viewModels = [];
    }

    public override void GoBack()
    {
        // The region keeps no back history, so going back always throws.
        throw new NotSupportedException();
    }

    public override void Navigate<T>()
    {
        Navigate<T>(new NavigationParameters());
    }

    public override void Navigate<T>(NavigationParameters param)
    {
        // Kept instances survive later navigations. Navigating to a type that was shown before
        // brings back the same object with its state.
        var viewModel = FindViewModel<T>() ?? CreateViewModel<T>();
        NavigateViewModel(viewModel, param);
    }

    private void NavigateViewModel<T>(T viewModel, NavigationParameters? parameters = null) where T : IViewModel
    {
        SetCurrent(viewModel, parameters);
        if (viewModel is INavigationAware navigationAware)
        {
            // A null parameter set is replaced with an empty one, so OnNavigatedTo never receives
            // null.
            navigationAware.OnNavigatedTo(this, parameters ?? new NavigationParameters());
        }
    }

    protected override void OnCurrentChanging(IViewModel? navigationFrom)
    {
        if (navigationFrom is INavigationAware navigationAware)
        {
            navigationAware.OnNavigatingFrom(this);
        }
    }

    protected override void OnCurrentChanged(IViewModel? navigationFrom, IViewModel? navigationTo, NavigationParameters? parameters)
    {
        RaiseNavigated(new NavigationEventArgs(navigationFrom, navigationTo, parameters));
    }

    private T CreateViewModel<T>() where T : IViewModel
    {
        var viewModel = Services.GetRequiredService<T>();
        _viewModels.Add(viewModel);
        return viewModel;
    }

    private T? FindViewModel<T>() where T : IViewModel
    {
        return _viewModels.OfType<T>().FirstOrDefault();
    }

    public override void ClearRegion()
    {
        // Every view model is destroyed before the list is emptied. Current is cleared last, so
        // the view model being left is already destroyed when the change hooks run for it.
        _viewModels.ForEach(DestroyViewModel);
        _viewModels.Clear();
        SetCurrent(null, null);
    }

    private void DestroyViewModel(IViewModel vm)
    {
        if (vm is IDestructible destructible)
        {
            destructible.Destroy();
        }
    }
}
