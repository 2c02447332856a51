/*
 * Entry point for navigating a named region to a view-model type. Each public call is dispatched
 * through the UI dispatch service, and the dispatched work looks the region up in RegionCollection
 * and calls its Navigate. Every attempt runs inside a logging scope and writes a start line,
 * followed by either a success line or the exception.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public class NavigationService : INavigationService
{
    private readonly IUiDispatchService _uiDispatchService;
    private readonly ILogger<NavigationService> _logger;

    public IRegionCollection RegionCollection { get; }

    public NavigationService(IRegionCollection regionCollection, IUiDispatchService uiDispatchService, ILogger<NavigationService> logger)
    {
        _uiDispatchService = uiDispatchService;
        _logger = logger;

        RegionCollection = regionCollection;
    }

    public Task NavigateAsync<T>(string regionName) where T : IViewModel
    {
        // The returned task comes from InvokeAsync, so awaiting it waits for the navigation to run
        // through the UI dispatcher.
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

    private void FindRegionAndNavigate<T>(string regionName, Action<IRegion> action) where T : IViewModel
    {
        using IDisposable _ = _logger.NewScope(s => s.NavigationOperation(regionName, typeof(T).Name), true);
        // Any exception, whether from the region lookup or from the region's own navigation, is
        // logged and not rethrown. The dispatched delegate therefore completes normally, and
        // failures show up only in the log.
        try
        {
            _logger.LogInformation("Navigating to region {regionName} and viewmodel {viewModel}", regionName, typeof(T).Name);

            IRegion region = RegionCollection[regionName];
            action.Invoke(region);

            _logger.LogInformation("Successfully navigated to region {regionName} and viewmodel {viewModel}", regionName, typeof(T).Name);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to navigate to region {regionName} and viewmodel {viewModel}", regionName, typeof(T).Name);
        }
    }
}
