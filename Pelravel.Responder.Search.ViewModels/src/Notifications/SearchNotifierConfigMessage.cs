/*
 * Messenger payload telling SearchNotifier whether to show StateLink error toasts.
 */
namespace Pelravel.Responder.Search.ViewModels.Notifications;

public class SearchNotifierConfigMessage
{
    public bool EnableStateLinkNotifications { get; set; }
}
