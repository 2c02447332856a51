using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Storage.Manager
{
	/// <summary>
	/// Expose functionality to add/remove storage repositories for the current running instance to initialization and clean up for subscribed components, this is
	/// intended for constructor injection (one way loop).
	/// </summary>
	public interface IStorageManager
	{
		#region Methods

		/// <summary>
		/// Invoke when global data repositories should be intialized (not specific to an agency or user)
		/// </summary>
		Task LoadGlobalStorageAsync();

		/// <summary>
		/// Invoke when data is being shut down (database cleared from memory)
		/// </summary>
		Task UnloadGlobalStorageAsync();

		/// <summary>
		/// Invoke when a session for an agency/user been logged into (now setup agency/user level data repositories)
		/// </summary>
		/// <param name="agency">The logged in agency</param>
		/// <param name="user">The logged in user</param>
		Task LoadSessionStorageAsync(string agency, string user);

		/// <summary>
		/// Invoke when a session for an agency/user is in the process of being logged out (clean up data respository paths)
		/// </summary>
		Task UnloadSessionStorageAsync();

		#endregion
	}
}
