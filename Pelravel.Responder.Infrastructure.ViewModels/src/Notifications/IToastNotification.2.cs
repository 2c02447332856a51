/*
 * One toast notification: Key and GroupKey identify it for closing singly or by group, Type sets
 * its kind, Button may be null, and it closes through Close or CloseCommand, with
 * AutoDismissPeriod as a time span.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Infrastructure.ViewModels.Notifications
{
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
}
