/*
 * Exposes named dialog regions through a shared collection, so callers can open or close dialogs
 * in a region by its name. The async methods queue the same work onto the UI dispatcher, and the
 * sync methods look the region up in the collection and delegate to it. The sync methods log every
 * failure and never rethrow it. The open and closed events of each region added to the collection
 * are raised again here with this service as sender.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public class DialogPopupService : IDialogPopupService
{
    private readonly IUiDispatchService _uiDispatchService;
    private readonly ILogger<DialogPopupService> _logger;

    public event EventHandler<IDialog>? DialogClosed;

    public event EventHandler<IDialog>? DialogOpened;

    public DialogPopupService(IDialogPopupRegionCollection regionCollection, IUiDispatchService uiDispatchService, ILogger<DialogPopupService> logger)
    {
        RegionCollection = regionCollection;
        _uiDispatchService = uiDispatchService;
        _logger = logger;
        // Only regions added after construction are wired up here; each one is unhooked again when
        // the collection removes it.
        regionCollection.RegionAdded += RegionCollectionOnRegionAdded;
        regionCollection.RegionRemoved += RegionCollectionOnRegionRemoved;
    }

    public IDialogPopupRegionCollection RegionCollection { get; }

    /// <summary>
    /// Each async overload runs the matching sync method on the UI thread. The sync methods catch
    /// every exception, so the returned Task completes normally even when showing or closing fails.
    /// </summary>
    public Task ShowAsync<T>(string regionName) where T : IDialog
    {
        return _uiDispatchService.InvokeAsync(() => Show<T>(regionName));
    }

    public Task ShowAsync<T>(string regionName, NavigationParameters navigationParameters) where T : IDialog
    {
        return _uiDispatchService.InvokeAsync(() => Show<T>(regionName, navigationParameters));
    }

    public Task CloseAllAsync(string regionName)
    {
        return _uiDispatchService.InvokeAsync(() => CloseAll(regionName));
    }

    public void Show<T>(string regionName) where T : IDialog
    {
        // NavigationParameters.Empty is passed, so the target dialog receives no parameters.
        Show<T>(regionName, NavigationParameters.Empty);
    }

    public void Show<T>(string regionName, NavigationParameters navigationParameters) where T : IDialog
    {
        // The scope tags every log entry written during this navigation with the region name and
        // the dialog type.
        using var logScope = _logger.NewScope(s => s.NavigationOperation(regionName, typeof(T).Name));
        try
        {
            _logger.LogInformation("Navigating to region {regionName} and dialog {viewModel}", regionName, typeof(T).Name);
            // A failure in the region lookup or in the region's Show ends up in the catch below,
            // so the caller is never told that navigation did not happen.
            RegionCollection[regionName].Show<T>(navigationParameters);
            _logger.LogInformation("Successfully navigated to region {regionName} and dialog {viewModel}", regionName, typeof(T).Name);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to navigate to region {regionName} and dialog {viewModel}", regionName, typeof(T).Name);
        }
    }

    public void CloseAll(string regionName)
    {
        try
        {
            _logger.LogInformation("Closing all dialogs in region {regionName}", regionName);
            RegionCollection[regionName].CloseAll();
            _logger.LogInformation("Successfully closed all dialogs in region {regionName}", regionName);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to close all dialogs in region {regionName}", regionName);
        }
    }

    /// <summary>
    /// Detaching the handlers stops a removed region from raising events through this service.
    /// </summary>
    private void RegionCollectionOnRegionRemoved(object? sender, IDialogRegion region)
    {
        region.DialogOpened -= RegionOnDialogOpened;
        region.DialogClosed -= RegionOnDialogClosed;
    }

    private void RegionCollectionOnRegionAdded(object? sender, IDialogRegion region)
    {
        region.DialogOpened += RegionOnDialogOpened;
        region.DialogClosed += RegionOnDialogClosed;
    }

    /// <summary>
    /// The region's sender is dropped, so subscribers cannot tell which region raised the event
    /// from the sender alone.
    /// </summary>
    private void RegionOnDialogOpened(object? sender, IDialog e)
    {
        DialogOpened?.Invoke(this, e);
    }

    private void RegionOnDialogClosed(object? sender, IDialog e)
    {
        DialogClosed?.Invoke(this, e);
    }
}
