/*
 * Gives callers a single dialog stack that is not tied to a region name. Each call is logged and
 * then passed on to a DialogRegion that this service creates and owns. Show and close calls are
 * not dispatched to the UI thread here, so callers must already be on it or the region's assertion
 * will fire. Message dialogs are shown as an IMessageDialog with their content packed into
 * navigation parameters. When the user session ends, all dialogs are force closed through the UI
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation;

public class DialogService : IDialogService, ISessionAware
{
    private readonly ILogger<DialogService> _logger;
    private readonly IUiDispatchService _uiDispatchService;
    /// <summary>
    /// This region is private to the service and is never added to any region collection.
    /// </summary>
    private readonly DialogRegion _dialogRegion;
    public IDialogRegion Region => _dialogRegion;

    public DialogService(IServiceProvider services, ILogger<DialogService> logger, IUiDispatchService uiDispatchService)
    {
        _logger = logger;
        _dialogRegion = new DialogRegion(services);
        _uiDispatchService = uiDispatchService;
    }

    public bool IsOpen<T>() where T : IDialog
    {
        _logger.LogInformation("Checking dialog open {dialogType}", typeof(T).Name);
        return _dialogRegion.IsOpen<T>();
    }

    public void Show<T>() where T : IDialog
    {
        _logger.LogInformation("Showing dialog {dialogType}", typeof(T).Name);
        _dialogRegion.Show<T>();
    }

    public void Show<T>(NavigationParameters navigationParameters) where T : IDialog
    {
        _logger.LogInformation("Showing dialog {dialogType}", typeof(T).Name);
        _dialogRegion.Show<T>(navigationParameters);
    }

    public void ShowMessage(object? title, object? content, IEnumerable<MessageDialogButton> buttons, MessageDialogIcon icon = default, object? tag = null)
    {
        // The keys are the names of the MessageDialogParameters members, so the message dialog has
        // to read the values back under the same names. A null title, content or tag is stored as
        // a null entry.
        var parameters = new NavigationParameters()
        {
            [nameof(MessageDialogParameters.DialogTag)] = tag,
            [nameof(MessageDialogParameters.MessageDialogTitle)] = title,
            [nameof(MessageDialogParameters.MessageDialogContent)] = content,
            [nameof(MessageDialogParameters.MessageDialogButtons)] = buttons,
            [nameof(MessageDialogParameters.MessageDialogIcon)] = icon
        };

        Show<IMessageDialog>(parameters);
    }

    public void ForceClose<T>(T vm) where T : IDialog
    {
        _logger.LogInformation("Force closing dialog {dialogType}", typeof(T).Name);
        _dialogRegion.ForceClose(vm);
    }

    public void ForceClose<T>()
        where T : IDialog
    {
        _logger.LogInformation("Force closing dialog {dialogType}", typeof(T).Name);
        _dialogRegion.ForceClose<T>();
    }

    public void Close<T>(T vm) where T : IDialog
    {
        _logger.LogInformation("Closing dialog {dialogType}", typeof(T).Name);
        _dialogRegion.Close(vm);
    }

    public void Close<T>() where T : IDialog
    {
        _logger.LogInformation("Closing dialog {dialogType}", typeof(T).Name);
        _dialogRegion.Close<T>();
    }

    public void Close<T>(Predicate<T> predicate) where T : IDialog
    {
        _logger.LogInformation("Trying to close dialog {dialogType} with predicate", typeof(T).Name);
        _dialogRegion.Close(predicate);
    }

    public void ForceCloseAll()
    {
        _logger.LogInformation("Closing all dialogs");
        _dialogRegion.CloseAll();
    }

    public void TryCloseAll()
    {
        _logger.LogInformation("Try closing all dialogs");
        // Each dialog in a snapshot goes through Close with T inferred as IDialog, so CanClose is
        // honoured, and dialogs that refuse to close stay open.
        _dialogRegion.OpenDialogs.ToList().ForEach(Close);
    }

    public void SessionEnding()
    {
        // The dispatch is not awaited, so this method returns before the dialogs are closed.
        // Because the close is forced, CanClose cannot keep a dialog open.
        _uiDispatchService.InvokeAsync(ForceCloseAll);
    }
}
