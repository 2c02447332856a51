/*
 * Shows toasts, closes every toast that shares a group key, and holds a settable mute flag.
 */
namespace Pelravel.Responder.Infrastructure.Platform.Notifications;

public interface INotificationService
{
    bool IsMuted { get; set; }
    void DisplayToast(NativeToastConfig toast);
    void CloseAllWithGroupKey(string groupKey);
}
