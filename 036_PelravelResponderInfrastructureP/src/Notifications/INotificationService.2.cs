namespace Pelravel.Responder.Infrastructure.Platform.Notifications;

public interface INotificationService
{
    void DisplayToast(NativeToastConfig toast);

    void CloseAllWithGroupKey(string groupKey);
}
