/*
 * Extends the toast notification service with localized success and error toasts for copying
 * details. The success toast passes a ToastConfig that auto-dismisses after a fixed number of
 * seconds. The error toast passes no config, so its lifetime is left to the service's own default.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Toasts;

public static class ToastExtensions
{
    /// <summary>
    /// The number of seconds after which copy success toasts are automatically dismissed.
    /// </summary>
    private const int CopySuccessDismissSeconds = 3;

    /// <summary>
    /// Shows a success toast indicating that one or more items were copied to the clipboard.
    /// </summary>
    public static void ShowDetailsCopiedSuccess(
        this IToastNotificationService toastNotificationService)
    {
        // With CopySuccessDismissSeconds at 3, TimeSpan.FromSeconds gives a three-second
        // auto-dismiss; the constant affects only this success toast.
        toastNotificationService.ShowSuccess(
            Resources.DataModel_DetailsCopiedSuccess,
            new ToastConfig
            {
                AutoDismissPeriod = TimeSpan.FromSeconds(CopySuccessDismissSeconds)
            });
    }

    /// <summary>
    /// Shows an error toast indicating that a copy operation failed.
    /// </summary>
    public static void ShowDetailsCopiedError(
        this IToastNotificationService toastNotificationService)
    {
        toastNotificationService.ShowError(Resources.DataModel_DetailsCopiedError);
    }
}
