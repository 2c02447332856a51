/*
 * Opens and closes dialogs in named regions held by the region collection, and re-raises each
 * region's DialogOpened and DialogClosed events as its own. The constructor hooks the collection's
 * add and remove events, so handlers are attached to each region as it is added and detached when
 * it is removed. The async methods run the synchronous Show and CloseAll on the UI dispatcher.
 * Those synchronous methods catch and log every exception, so a failure such as an unknown region
 * name never reaches the caller.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation
{
    public class DialogPopupService : IDialogPopupService
    {
        private readonly IUiDispatchService _uiDispatchService;
        private readonly ILogger<DialogPopupService> _logger;

        public event EventHandler<IDialog>? DialogClosed;

        public event EventHandler<IDialog>? DialogOpened;

        public IDialogPopupRegionCollection RegionCollection { get; }

        public DialogPopupService(IDialogPopupRegionCollection regionCollection, IUiDispatchService uiDispatchService, ILogger<DialogPopupService> logger)
        {
            RegionCollection = regionCollection;
            _uiDispatchService = uiDispatchService;
            _logger = logger;

            // Only regions added after this point have their dialog events forwarded.
            regionCollection.RegionAdded += RegionCollectionOnRegionAdded;
            regionCollection.RegionRemoved += RegionCollectionOnRegionRemoved;
        }

        public Task ShowAsync<T>(string regionName) where T : IDialog
        {
            // The returned task completes once the dispatcher has run Show; errors inside Show
            // have already been logged and swallowed.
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
            // Delegates with NavigationParameters.Empty so both overloads share one logging and
            // error path.
            Show<T>(regionName, NavigationParameters.Empty);
        }

        public void Show<T>(string regionName, NavigationParameters navigationParameters) where T : IDialog
        {
            // The scope tags every log entry in this call with the region name and the dialog type
            // name.
            using var scope = _logger.NewScope(s => s.NavigationOperation(regionName, typeof(T).Name));
            try
            {
                _logger.LogInformation("Navigating to region {regionName} and dialog {viewModel}", regionName, typeof(T).Name);
                // Throws KeyNotFoundException for an unknown region, and the catch below logs it
                // as a failed navigation.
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

        private void RegionCollectionOnRegionRemoved(object? sender, IDialogRegion region)
        {
            // Detaching stops a removed region from raising this service's events.
            region.DialogOpened -= RegionOnDialogOpened;
            region.DialogClosed -= RegionOnDialogClosed;
        }

        private void RegionCollectionOnRegionAdded(object? sender, IDialogRegion region)
        {
            region.DialogOpened += RegionOnDialogOpened;
            region.DialogClosed += RegionOnDialogClosed;
        }

        private void RegionOnDialogOpened(object? sender, IDialog e)
        {
            // Re-raised with this service as the sender, so the sender does not identify which
            // region the dialog came from.
            DialogOpened?.Invoke(this, e);
        }

        private void RegionOnDialogClosed(object? sender, IDialog e)
        {
            DialogClosed?.Invoke(this, e);
        }
    }
}
