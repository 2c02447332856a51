/*
 * Toast service with a read-only Notifications collection: the four Show methods take a message
 * and an optional ToastConfig for each ToastNotificationType, and the async Close methods target
 * one toast, all toasts, or those matching a Key or GroupKey.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Notifications
{
    public interface IToastNotificationService
    {
        IReadOnlyCollection<IToastNotification> Notifications { get; }

        void ShowSuccess(string message, ToastConfig? config = null);
        void ShowWarning(string message, ToastConfig? config = null);
        void ShowError(string message, ToastConfig? config = null);
        void ShowInfo(string message, ToastConfig? config = null);

        Task CloseAsync(IToastNotification toast);
        Task CloseAllAsync();
        Task CloseAllWithKeyAsync(string key);
        Task CloseAllWithGroupKeyAsync(string key);
    }
}
