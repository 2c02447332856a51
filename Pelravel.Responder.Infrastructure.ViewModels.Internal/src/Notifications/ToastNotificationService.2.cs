/*
 * Holds the toasts currently shown in an observable collection that is exposed read-only and
 * changed only inside UI-dispatcher callbacks. The Show methods hand the add work to the session
 * service, which supplies the cancellation token passed on to the dispatcher, so showing a toast
 * returns without waiting. Each toast gets a reference back to this service, and its Close calls
 * CloseAsync. The remaining methods remove all toasts, or only those whose Key or GroupKey
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Notifications
{
    public class ToastNotificationService : IToastNotificationService
    {
        private readonly IUiDispatchService _uiDispatchService;
        private readonly IUserSessionService _sessionService;
        private readonly ILogger<ToastNotificationService> _logger;
        /// <summary>
        /// Every add, remove and clear on this collection runs through the UI dispatcher.
        /// </summary>
        private readonly ObservableCollection<IToastNotification> _notifications;

        public ToastNotificationService(ILogger<ToastNotificationService> logger, IUiDispatchService uiDispatchService, IUserSessionService sessionService)
        {
            _uiDispatchService = uiDispatchService;
            _sessionService = sessionService;
            _logger = logger;
            _notifications = new ObservableCollection<IToastNotification>();
        }

        /// <summary>
        /// Callers get the live collection rather than a copy, so they see later additions and
        /// removals.
        /// </summary>
        public IReadOnlyCollection<IToastNotification> Notifications => _notifications;

        /// <summary>
        /// Returns at once; the toast appears only after the session service runs the work and the
        /// dispatcher adds it.
        /// </summary>
        public void ShowSuccess(string message, ToastConfig? config = null) => _sessionService.FireAndForgetInSession(token => ShowToastAsync(ToastNotificationType.Success, message, token, config));

        public void ShowWarning(string message, ToastConfig? config = null) => _sessionService.FireAndForgetInSession(token => ShowToastAsync(ToastNotificationType.Warning, message, token, config));

        public void ShowError(string message, ToastConfig? config = null) => _sessionService.FireAndForgetInSession(token => ShowToastAsync(ToastNotificationType.Error, message, token, config));

        public void ShowInfo(string message, ToastConfig? config = null) => _sessionService.FireAndForgetInSession(token => ShowToastAsync(ToastNotificationType.Info, message, token, config));

        private Task ShowToastAsync(ToastNotificationType type, string message, CancellationToken cancellationToken, ToastConfig? config = null)
        {
            _logger.LogInformation("Showing toast notification of type {Type}", type);
            // A null config is replaced by ToastConfig.Empty before the toast reads its fields.
            return _uiDispatchService.InvokeAsync(() => { _notifications.Add(new ToastNotification(this, type, message, config ?? ToastConfig.Empty)); }, cancellationToken);
        }

        public Task CloseAsync(IToastNotification toast)
        {
            _logger.LogInformation("Closing toast notification of type {type}", toast.Type);
            return _uiDispatchService.InvokeAsync(() =>
            {
                // If the toast is no longer in the collection, nothing changes, so closing the
                // same toast twice is harmless.
                if (_notifications.Contains(toast))
                {
                    _notifications.Remove(toast);
                }
            });
        }

        public Task CloseAllAsync()
        {
            _logger.LogInformation("Closing all toast notifications");
            return _uiDispatchService.InvokeAsync(() => _notifications.Clear());
        }

        public Task CloseAllWithKeyAsync(string key)
        {
            _logger.LogInformation("Closing all toast notifications with key {key}", key);
            return _uiDispatchService.InvokeAsync(() =>
            {
                // The ToList snapshot is needed because removing items from the collection while
                // enumerating it would throw. Toasts whose Key is null never match a non-null key.
                foreach (var toast in _notifications.Where(x => Equals(x.Key, key)).ToList())
                {
                    _notifications.Remove(toast);
                }
            });
        }

        public Task CloseAllWithGroupKeyAsync(string groupKey)
        {
            _logger.LogInformation("Closing all toast notifications with groupKey {groupKey}", groupKey);
            return _uiDispatchService.InvokeAsync(() =>
            {
                // Uses the same snapshot-then-remove pattern as the Key variant, but matches on
                // GroupKey.
                foreach (var toast in _notifications.Where(x => Equals(x.GroupKey, groupKey)).ToList())
                {
                    _notifications.Remove(toast);
                }
            });
        }
    }
}
