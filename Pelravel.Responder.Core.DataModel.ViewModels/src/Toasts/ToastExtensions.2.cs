using System;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Toasts;

/// <summary>Extensions for <see cref="IToastNotificationService" />.</summary>
public static class ToastExtensions
{
    private const int CopySuccessDismissSeconds = 3;

    /// <summary>Shows a success toast that copying an entity's details to the clipboard succeeded.</summary>
    /// <param name="toastNotificationService">The toast service.</param>
    public static void ShowDetailsCopiedSuccess(this IToastNotificationService toastNotificationService)
    {
        toastNotificationService.ShowSuccess(
            Resources.DataModel_DetailsCopiedSuccess,
            new ToastConfig { AutoDismissPeriod = TimeSpan.FromSeconds(CopySuccessDismissSeconds) });
    }

    /// <summary>Shows an error toast that copying an entity's details to the clipboard failed.</summary>
    /// <param name="toastNotificationService">The toast service.</param>
    public static void ShowDetailsCopiedError(this IToastNotificationService toastNotificationService)
    {
        toastNotificationService.ShowError(Resources.DataModel_DetailsCopiedError);
    }
}
