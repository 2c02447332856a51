/*
 * Carries the switch SearchNotifier uses for its state link error toast.
 */
namespace Pelravel.Responder.App.ViewModels.Search.Notifications;

public class SearchNotifierConfigMessage
{
    public bool EnableStateLinkNotifications { get; set; }
}
