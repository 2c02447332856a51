/*
 * Notification data for a form transaction, carrying the form id and the transaction type.
 */
using Pelravel.Responder.App.Services.Global.Notifications;

namespace Pelravel.Responder.App.Services.Records.Notifications;

public class FormNotificationEventArgs : NotificationEventArgs
{
	/// <summary>
	/// The id joins the form id and transaction type, so a later notice for the same form and
	/// transaction replaces an earlier one.
	/// </summary>
	public FormNotificationEventArgs(string? formId,
		FormTransactionType transactionType,
		NotificationType notificationType,
		Func<Task>? retryAction = null)
		: base($"{formId}-{transactionType}", notificationType, retryAction)
	{
		FormId = formId;
		TransactionType = transactionType;
	}

	public string? FormId { get; }

	public FormTransactionType TransactionType { get; }
}
