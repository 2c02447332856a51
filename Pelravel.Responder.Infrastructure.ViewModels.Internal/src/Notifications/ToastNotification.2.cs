/*
 * An immutable toast model that copies its message, type and settings from a ToastConfig and
 * closes itself by asking the owning notification service to remove it.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Notifications
{
    public class ToastNotification : IToastNotification
    {
        private readonly IToastNotificationService _toastNotificationService;

        public ToastNotification(IToastNotificationService toastNotificationService, ToastNotificationType type, string message, ToastConfig config)
        {
            _toastNotificationService = toastNotificationService;
            Type = type;
            Message = message;
            Key = config.Key;
            GroupKey = config.GroupKey;
            Button = config.Button;
            // A missing auto-dismiss period becomes TimeSpan.Zero.
            AutoDismissPeriod = config.AutoDismissPeriod ?? TimeSpan.Zero;

            // The command runs the config's close-button callback first, if there is one, and then
            // removes the toast through the service.
            CloseCommand = new ActionCommand(() =>
            {
                config.CloseButtonAction?.Invoke();
                Close();
            });
        }

        public string? Key { get; }

        public string? GroupKey { get; }

        public ToastNotificationType Type { get; }

        public string Message { get; }

        public ToastNotificationButton Button { get; }

        public ActionCommand CloseCommand { get; }

        public TimeSpan AutoDismissPeriod { get; }

        public async void Close()
        {
            // Removal goes through the service's CloseAsync, which runs on the UI dispatcher.
            await _toastNotificationService.CloseAsync(this);
        }
    }
}
