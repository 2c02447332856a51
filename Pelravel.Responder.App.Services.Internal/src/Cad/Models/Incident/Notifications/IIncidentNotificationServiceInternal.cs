/*
 * Raises and clears incident transaction error notifications. An error can carry optional retry
 * and cancel callbacks, and resolution is keyed by incident and transaction type.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Notifications;

public interface IIncidentNotificationServiceInternal : IIncidentNotificationService
{
    void NotifyError(ICadIncident incident, IncidentTransactionType transactionType, string transactionSummary, Func<Task> retryAction = null, Func<Task> cancelAction = null);

    void NotifyErrorResolved(ICadIncident incident, IncidentTransactionType transactionType);
}
