namespace Pelravel.Responder.App.ViewModels.Cad.Notification
{
	/// <summary>
	/// Defines the contract for something that listens for incident transactions and
	/// uses them to notify its listeners.
	/// </summary>
	/// <remarks>The notifier listens to the incident notification service from its construction
	/// until it is destroyed.</remarks>
	public interface IIncidentTransactionNotifier
	{
	}
}
