/*
 * Moves a screen into a named display area on the UI thread, optionally with parameters. Each
 * public NavigateAsync passes a private Navigate to IUiDispatchService.InvokeAsync, so region code
 * only runs on the dispatcher. The private Navigate methods then call FindRegionAndNavigate with
 * the region call to make. That method opens a log scope, looks up the region in the shared
 * RegionCollection, runs the call and logs the outcome. Failures, including an unknown region
 * name, are logged inside the dispatched delegate and not rethrown.
 */
#region Using Directives

using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Logging;

#endregion

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public class NavigationService : INavigationService
{
    #region Fields and Autoproperties

    private readonly IUiDispatchService _uiDispatchService;
    private readonly ILogger<NavigationService> _logger;

    #endregion

    #region Constructors

    public NavigationService(IRegionCollection regionCollection, IUiDispatchService uiDispatchService, ILogger<NavigationService> logger)
    {
        _uiDispatchService = uiDispatchService;
        _logger = logger;
        RegionCollection = regionCollection;
    }

    #endregion

    #region INavigationService Members

    public IRegionCollection RegionCollection { get; }

    public Task NavigateAsync<T>(string regionName) where T : IViewModel
    {
        return _uiDispatchService.InvokeAsync(() => Navigate<T>(regionName));
    }

    private void Navigate<T>(string regionName) where T : IViewModel
    {
        FindRegionAndNavigate<T>(regionName, r => r.Navigate<T>());
    }

    public Task NavigateAsync<T>(string regionName, NavigationParameters param) where T : IViewModel
    {
        return _uiDispatchService.InvokeAsync(() => Navigate<T>(regionName, param));
    }

    private void Navigate<T>(string regionName, NavigationParameters param) where T : IViewModel
    {
        FindRegionAndNavigate<T>(regionName, r => r.Navigate<T>(param));
    }

    #endregion

    private void FindRegionAndNavigate<T>(string regionName, Action<IRegion> action) where T : IViewModel
    {
        // The scope is disposed when the method returns, so all three log entries below carry the
        // region and view model names.
        using var scope = _logger.NewScope(s => s.NavigationOperation(regionName, typeof(T).Name));

        try
        {
            _logger.LogInformation("Navigating to region {regionName} and viewmodel {viewModel}", regionName, typeof(T).Name);

            // With the RegionCollection in this document, an unknown name throws
            // KeyNotFoundException from its dictionary indexer, which the catch below handles.
            var r = RegionCollection[regionName];
            action(r);

            _logger.LogInformation("Successfully navigated to region {regionName} and viewmodel {viewModel}", regionName, typeof(T).Name);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to navigate to region {regionName} and viewmodel {viewModel}", regionName, typeof(T).Name);
        }
    }
}
