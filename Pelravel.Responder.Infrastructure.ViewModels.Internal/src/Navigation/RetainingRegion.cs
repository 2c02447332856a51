/*
 * Keeps every view model it visits alive in an ordered list, instead of rebuilding screens from a
 * journal. Navigating to a new type resolves an instance from the services, appends it and makes
 * it current. Navigating to the current type either reuses the instance with the new parameters or
 * replaces it. GoBack tells the current view model it is leaving, destroys it and removes it. The
 * last one left becomes current again and is told through OnNavigatedBack. The list is exposed
 * through IMultiRegion.ViewModels.
 */
#region Using Directives

using System.Collections.ObjectModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;

#endregion

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public class RetainingRegion : BaseRegion, IMultiRegion
{
    #region Fields and Autoproperties

    /// <summary>
    /// Order is visit order, so the last item is the most recent view model; GoBack relies on this.
    /// </summary>
    private readonly ObservableCollection<IViewModel> _viewModels;

    #endregion

    #region Constructors

    public RetainingRegion(IServiceProvider services, string name) : base(services, name, new RegionCreationOptions(false, false))
    {
        _viewModels = [];
    }

    #endregion

    #region IMultiRegion Members

    public ICollection<IViewModel> ViewModels => _viewModels;

    #endregion

    #region IRegion Members

    /// <summary>
    /// At least two are needed so one remains after the current is removed.
    /// </summary>
    public override bool CanGoBack => _viewModels.Count > 1;

    public override void GoBack()
    {
        if (!CanGoBack) return;

        RemoveCurrent();
        // Example: list [A, B, C] with C current; C is destroyed and removed, and B becomes
        // current with no parameters.
        SetCurrent(_viewModels.LastOrDefault(), null);
        NavigateCurrentBack();
    }

    public override void Navigate<T>()
    {
        // An empty parameter set, never null, is used for the parameterless overload.
        Navigate<T>(new NavigationParameters());
    }

    public override void Navigate<T>(NavigationParameters param)
    {
        // Passed as a factory so an instance is only resolved when the current one is not reused.
        Navigate(CreateViewModel<T>, param);
    }

    private void Navigate<T>(Func<T> viewModelFactory, NavigationParameters? parameters = null) where T : IViewModel
    {
        var previous = Current;
        try
        {
            // Exact runtime type match; a subclass of T does not count as the same type.
            if (AreTypesEqual<T>(Current))
            {
                if (IsNavigationTarget(Current, parameters))
                {
                    NavigateCurrent(parameters);
                    return;
                }

                ReplaceCurrent(viewModelFactory(), parameters);
                return;
            }

            NavigateNewViewModel(viewModelFactory(), parameters);
        }
        catch (Exception e)
        {
            // If navigation changed the current view model, GoBack removes it and shows the one
            // before it. It does nothing when fewer than two view models are held.
            Logger.LogError(e, "Error navigating to entry {TypeName} in region {Name}", typeof(T).Name, Name);
            ToastNotificationService.ShowError(Resources.Infrastructure_NavigationError);
            if (!ReferenceEquals(Current, previous))
                GoBack();
        }
    }

    private void NavigateNewViewModel<T>(T viewModel, NavigationParameters? parameters = null) where T : IViewModel
    {
        // If the current view model is transient, remove it from the list
        if (IsTransient(Current))
            _viewModels.Remove(Current);

        // Appended at the end so GoBack's LastOrDefault finds it after later view models are
        // removed.
        _viewModels.Add(viewModel);
        SetCurrent(viewModel, parameters);
        NavigateCurrent(parameters);
    }

    private void RemoveCurrent()
    {
        if (Current == null) return;

        if (Current is INavigationAware naFrom) naFrom.OnNavigatingFrom(this);

        // Destroyed before removal, so a destroyed instance never stays in the list.
        DestroyViewModel(Current);

        _viewModels.Remove(Current);
    }

    #endregion

    private void ReplaceCurrent<T>(T viewModel, NavigationParameters? parameters = null) where T : IViewModel
    {
        RemoveCurrent();
        NavigateNewViewModel(viewModel, parameters);
    }

    private void NavigateCurrent(NavigationParameters? parameters = null)
    {
        if (Current is INavigationAware naTo)
        {
            // Null parameters become NavigationParameters.Empty before being handed to the view
            // model.
            parameters ??= NavigationParameters.Empty;

            naTo.OnNavigatedTo(this, parameters);

            // Raised only for INavigationAware view models, with the same instance as both source
            // and target.
            RaiseNavigated(new NavigationEventArgs(Current, Current, parameters));
        }
    }

    private void NavigateCurrentBack()
    {
        if (Current is IRetainingNavigationAware naBack) naBack.OnNavigatedBack(this);
    }

    private static bool AreTypesEqual<T>(IViewModel? viewModel)
    {
        // False for null, so an empty region always treats the request as a new type.
        return viewModel != null && viewModel.GetType() == typeof(T);
    }

    protected override void OnCurrentChanged(IViewModel navigationFrom, IViewModel navigationTo,
        NavigationParameters parameters)
    {
        RaiseNavigated(new NavigationEventArgs(navigationFrom, navigationTo, parameters));
    }

    public override void ClearRegion()
    {
        // Destroys every held view model, not just the current one, before emptying the list.
        _viewModels.ForEach(DestroyViewModel);
        _viewModels.Clear();
        SetCurrent(null, null);
    }

    private void DestroyViewModel(IViewModel vm)
    {
        if (vm is IDestructible des) des.Destroy();
    }

    private T CreateViewModel<T>() where T : IViewModel
    {
        // Throws if T is not registered; whether each call gives a new instance depends on how T
        // is registered.
        return Services.GetRequiredService<T>();
    }
}
