/*
 * Raises NotificationReceived for incident edits: an error notice carries a summary and optional
 * retry and cancel callbacks, while a resolved notice is an Info notice for the same incident and
 * transaction type.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Global.Notifications;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Notifications;

public class IncidentNotificationService : IIncidentNotificationServiceInternal
{
    public event EventHandler<IncidentNotificationEventArgs> NotificationReceived;

    public void NotifyError(ICadIncident incident, IncidentTransactionType transactionType, string transactionSummary, Func<Task> retryAction = null, Func<Task> cancelAction = null)
    {
        var args = new IncidentNotificationEventArgs(incident, transactionType, NotificationType.Error, transactionSummary, retryAction, cancelAction);
        // With no subscribers nothing happens; handlers run synchronously on the caller's thread.
        NotificationReceived?.Invoke(this, args);
    }

    public void NotifyErrorResolved(ICadIncident incident, IncidentTransactionType transactionType)
    {
        // Carries only the incident, transaction type and Info kind, with no summary or callbacks.
        var args = new IncidentNotificationEventArgs(incident, transactionType, NotificationType.Resolved);
        NotificationReceived?.Invoke(this, args);
    }
}
