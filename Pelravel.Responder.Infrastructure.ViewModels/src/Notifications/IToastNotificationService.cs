/*
 * Shows toasts of four types with optional ToastConfig and exposes the current ones as a read-only
 * collection. It can close one toast, all of them, or all that share a key or group key, and each
 * close returns a Task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.ViewModels.Notifications;

public interface IToastNotificationService
{
    IReadOnlyCollection<IToastNotification> Notifications { get; }

    void ShowSuccess(string message, ToastConfig? config = default);
    void ShowWarning(string message, ToastConfig? config = default);
    void ShowError(string message, ToastConfig? config = default);
    void ShowInfo(string message, ToastConfig? config = default);

    Task CloseAsync(IToastNotification toast);
    Task CloseAllAsync();
    Task CloseAllWithKeyAsync(string key);
    Task CloseAllWithGroupKeyAsync(string key);
}
