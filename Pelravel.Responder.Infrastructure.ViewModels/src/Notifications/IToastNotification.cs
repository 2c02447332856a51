/*
 * Toast contract with a key and a group key that the service's keyed close methods target, plus a
 * type, message, optional button, close command and auto-dismiss period. In the type enum, Success
 * is 0.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Notifications;

public interface IToastNotification
{
    string Key { get; }
    string GroupKey { get; }
    ToastNotificationType Type { get; }
    string Message { get; }
    ToastNotificationButton? Button { get; }
    ActionCommand CloseCommand { get; }
    TimeSpan AutoDismissPeriod { get; }
    void Close();
}

public enum ToastNotificationType
{
    Success,
    Warning,
    Error,
    Info
}
