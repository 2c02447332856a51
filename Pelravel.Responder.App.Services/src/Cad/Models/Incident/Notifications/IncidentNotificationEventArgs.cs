/*
 * Notification data for an incident transaction, carrying the incident, the transaction type and
 * an optional summary.
 */
using Pelravel.Responder.App.Services.Global.Notifications;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;

public class IncidentNotificationEventArgs : NotificationEventArgs
{
	/// <summary>
	/// The id joins the incident's dispatch key and transaction type, so dispatch key K and type T
	/// give "K-T"; the incident is dereferenced before the body runs.
	/// </summary>
	public IncidentNotificationEventArgs(ICadIncident incident,
		IncidentTransactionType transactionType,
		NotificationType notificationType,
		string? transactionSummary = null,
		Func<Task>? retryAction = null,
		Func<Task>? cancelAction = null)
		: base($"{incident.IncidentDispatchKey}-{transactionType}", notificationType, retryAction, cancelAction)
	{
		Incident = incident;
		TransactionType = transactionType;
		TransactionSummary = transactionSummary;
	}

	public ICadIncident Incident { get; }

	public IncidentTransactionType TransactionType { get; }

	/// <summary>
	/// Unlike the other properties, the summary can be replaced after construction.
	/// </summary>
	public string? TransactionSummary { get; set; }
}
