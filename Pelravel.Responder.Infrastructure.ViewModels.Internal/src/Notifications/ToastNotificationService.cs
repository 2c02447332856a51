/*
 * Keeps the observable list of toasts that the UI binds to. Each Show method hands ShowToastAsync
 * to FireAndForgetInSession along with the token that call supplies, and ShowToastAsync adds the
 * toast through the UI dispatcher. The close methods likewise dispatch their removals, so every
 * change to the list goes through the dispatcher. Each toast holds a reference back to this
 * service, which is how its CloseCommand removes it.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Notifications;

/// <inheritdoc cref="IToastNotificationService" />
public class ToastNotificationService : IToastNotificationService
{

    private readonly IUiDispatchService _uiDispatchService;
    private readonly IUserSessionService _sessionService;
    private readonly ILogger<ToastNotificationService> _logger;
    /// <summary>
    /// This is exposed directly through Notifications. Because ObservableCollection raises
    /// CollectionChanged, views see each add and remove.
    /// </summary>
    private readonly ObservableCollection<IToastNotification> _notifications;

    public ToastNotificationService(ILogger<ToastNotificationService> logger,
        IUiDispatchService uiDispatchService, IUserSessionService sessionService)
    {
        _uiDispatchService = uiDispatchService;
        _sessionService = sessionService;
        _logger = logger;
        
        // Since access to _notifications is serialized, we don't need the definition to be concurrent
        _notifications = new ObservableCollection<IToastNotification>();
    }

    public IReadOnlyCollection<IToastNotification> Notifications => _notifications;

    /// <summary>
    /// This returns without waiting, and the toast appears only after the dispatched add runs.
    /// </summary>
    public void ShowSuccess(string message, ToastConfig? config = default)
    {
        _sessionService.FireAndForgetInSession(token => ShowToastAsync(ToastNotificationType.Success, message, token, config));
    }
    
    public void ShowWarning(string message, ToastConfig? config = default)
    {
        _sessionService.FireAndForgetInSession(token=> ShowToastAsync(ToastNotificationType.Warning, message, token, config));
    }

    public void ShowError(string message, ToastConfig? config = default)
    {
        _sessionService.FireAndForgetInSession(token => ShowToastAsync(ToastNotificationType.Error, message, token, config));
    }

    public void ShowInfo(string message, ToastConfig? config = default)
    {
        _sessionService.FireAndForgetInSession(token =>  ShowToastAsync(ToastNotificationType.Info, message, token, config));
    }

    /// <summary>
    /// The session token is passed to the dispatcher along with the add.
    /// </summary>
    private Task ShowToastAsync(ToastNotificationType type, string message, CancellationToken cancellationToken, ToastConfig? suppliedConfig = default)
    {
        _logger.LogInformation("Showing toast notification of type {Type}", type);
        return _uiDispatchService.InvokeAsync(() =>
        {
            // A null config becomes ToastConfig.Empty, so TryAddToast never receives null.
            var config = suppliedConfig ?? ToastConfig.Empty;
            TryAddToast(type, message, config);
        }, cancellationToken);
    }

    private void TryAddToast(ToastNotificationType type, string message, ToastConfig config)
    {
        // Duplicates are suppressed only when IsSingleton is set and Key is non-null. Two
        // singleton toasts keyed "x" give one toast, because the second is dropped. Two
        // non-singleton toasts with that key are both added. The check matches any existing toast
        // with the key, singleton or not.
        if (config.IsSingleton)
        {
            var key = config.Key;
            if (key != null && _notifications.Any(t => t.Key == key))
            {
                return;
            }
        }

        var toast = new ToastNotification(this, type, message, config);
        _notifications.Add(toast);
    }

    public Task CloseAsync(IToastNotification toast)
    {
        _logger.LogInformation("Closing toast notification of type {type}", toast.Type);
        return _uiDispatchService.InvokeAsync(() =>
        {
            // A toast that was closed twice, or already cleared, is ignored.
            if (_notifications.Contains(toast))
            {
                _notifications.Remove(toast);
            }
        }, CancellationToken.None);
    }

    public Task CloseAllAsync()
    {
        _logger.LogInformation("Closing all toast notifications");
        // Clear is passed as a method group, so the whole list is emptied in one dispatched
        // action.
        return _uiDispatchService.InvokeAsync(_notifications.Clear, CancellationToken.None);
    }

    public Task CloseAllWithKeyAsync(string key)
    {
        _logger.LogInformation("Closing all toast notifications with key {key}", key);
        return _uiDispatchService.InvokeAsync(() =>
        {
            // ToList takes a snapshot so removal does not change the sequence being enumerated.
            // The static Equals also matches nulls, so a null key removes every keyless toast.
            foreach (var n in _notifications.Where(x=>Equals(x.Key,key)).ToList())
            {
                _notifications.Remove(n);
            }
        });
    }

    public Task CloseAllWithGroupKeyAsync(string groupKey)
    {
        _logger.LogInformation("Closing all toast notifications with groupKey {groupKey}", groupKey);
        return _uiDispatchService.InvokeAsync(() =>
        {
            // Matching works as in CloseAllWithKeyAsync, but on GroupKey, so one call removes a
            // whole group.
            foreach (var n in _notifications.Where(x=>Equals(x.GroupKey,groupKey)).ToList())
            {
                _notifications.Remove(n);
            }
        });
    }
}
