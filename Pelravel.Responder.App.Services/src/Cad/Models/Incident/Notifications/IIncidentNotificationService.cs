/*
 * Raises NotificationReceived with incident notification details to subscribers.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;

public interface IIncidentNotificationService
{
    event EventHandler<IncidentNotificationEventArgs>? NotificationReceived;
}
