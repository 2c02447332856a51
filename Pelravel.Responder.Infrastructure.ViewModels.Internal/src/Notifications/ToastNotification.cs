/*
 * An immutable toast whose key, group key, button and dismiss period are copied from its config at
 * construction. Closing goes back through the owning service, which removes the toast from the
 * shared collection.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Notifications;

/// <inheritdoc cref="IToastNotification" />
public class ToastNotification : IToastNotification
{
    private readonly IToastNotificationService _toastNotificationService;

    public ToastNotification(IToastNotificationService toastNotificationService,
            ToastNotificationType type, string message, ToastConfig config)
    {
        _toastNotificationService = toastNotificationService;

        Type = type;
        Message = message;
        Key = config.Key;
        GroupKey = config.GroupKey;
        Button = config.Button;
        // A config without a period gives TimeSpan.Zero.
        AutoDismissPeriod = config.AutoDismissPeriod ?? default;
        // The closure keeps the config, so its optional close action always runs first and the
        // toast is closed afterwards.
        CloseCommand = new ActionCommand(() =>
        {
            config.CloseButtonAction?.Invoke();
            Close();
        });
    }

    public string Key { get; }
    public string GroupKey { get; }
    public ToastNotificationType Type { get; }
    public string Message { get; }
    public ToastNotificationButton Button { get; }
    public ActionCommand CloseCommand { get; }
    public TimeSpan AutoDismissPeriod { get; }

    /// <summary>
    /// This forwards to the service's CloseAsync, which performs the removal on the UI dispatcher.
    /// </summary>
    public async void Close()
    {
        await _toastNotificationService.CloseAsync(this);
    }
}
