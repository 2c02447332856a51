/*
 * Base event data for user notifications, set once in the constructor and read-only afterwards: a
 * derived type gives an identifier and a notification type, and may add asynchronous retry and
 * cancel callbacks for the notification's buttons.
 */
namespace Pelravel.Responder.App.Services.Global.Notifications;

public abstract class NotificationEventArgs : EventArgs
{
	protected NotificationEventArgs(string id, NotificationType type, Func<Task>? retryAction = null, Func<Task>? cancelAction = null)
	{
		Id = id;
		Type = type;
		// Either callback may be null, and no default action is supplied, so a consumer must check
		// before invoking it.
		RetryAction = retryAction;
		CancelAction = cancelAction;
	}

	/// <summary>
	/// Unique identifier for this notification.
	/// </summary>
	public string Id { get; }

	/// <summary>
	/// The type of notification to show.
	/// </summary>
	public NotificationType Type { get; }

	/// <summary>
	/// The action to perform upon receiving a retry click from a notification.
	/// </summary>
	public Func<Task>? RetryAction { get; }

	/// <summary>
	/// The action to perform upon receiving a cancel click from a notification.
	/// </summary>
	public Func<Task>? CancelAction { get; }
}
