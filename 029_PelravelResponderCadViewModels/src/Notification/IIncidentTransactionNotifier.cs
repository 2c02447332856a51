using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;

namespace Pelravel.Responder.Cad.ViewModels.Notification
{
	/// <summary>
	/// Defines the contract for something that listens for incident transactions and
	/// uses them to notify its listeners.
	/// </summary>
	/// <remarks>All of these notifiers listen for SignalR messsages and surface them as
	/// <see cref="System.Reactive.Subjects.ISubject{T}"/>s. The caller needs to tell them
	/// when to do so by calling this, passing in the connection.</remarks>
	public interface IIncidentTransactionNotifier
	{
		/// <summary>
		/// Adds listeners.
		/// </summary>
		/// <param name="transactions">The transactions to listen to.</param>
		void AddListeners(IPendingIncidentTransactions transactions);

		/// <summary>
		/// Removes listeners.
		/// </summary>
		/// <param name="transactions">The transactions to stop listening to.</param>
		void RemoveListeners(IPendingIncidentTransactions transactions);
	}
}
