/*
 * The four kinds of toast, matching the service's four Show methods.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Notifications
{
   public enum ToastNotificationType
    {
        Success,
        Warning,
        Error,
        Info
    }
}
