/*
 * Pairs a toast button's text with a command that takes the toast as its parameter; the optional
 * can-execute function defaults to null.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Notifications;

public class ToastNotificationButton
{
    public ToastNotificationButton(string content, Action<IToastNotification> executeAction, Func<IToastNotification, bool> canExecuteFunc = null)
    {
        Content = content;
        Command = new ActionCommand<IToastNotification>(executeAction, canExecuteFunc);
    }
    
    public string Content { get; }
    public ActionCommand<IToastNotification> Command { get; }
}
