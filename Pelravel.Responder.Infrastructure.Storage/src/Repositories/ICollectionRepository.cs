using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories
{
	/// <summary>
	/// A collection repository is just a simple persistant object store (serialized and encrypted to file storage), it provides simple
	/// write, read and removal functionality for instances of a given type.
	/// </summary>
	public interface ICollectionRepository<T> where T : class
	{
		#region Methods

		/// <summary>
		/// Add an item to the repository for later retrieval, the stored object should contain a id field to retrieve it.
		/// </summary>
		/// <param name="value">The object to store, serialize</param>
		/// <returns>Task for teh async operation</returns>
		Task PutAsync(T value);

		/// <summary>
		/// Try and retrieve a item from the repository, resulting in null T if no item was found for the given id.
		/// </summary>
		/// <param name="id">The identifier of the repository item to try and find</param>
		/// <returns>Task for teh async operation - result contains repository item, otherwise null if was not found.</returns>
		Task<T> TryGetAsync(string id);

		/// <summary>
		/// Try and retrieve a item from the repository - resulting in an exception if the item was not found.
		/// </summary>
		/// <param name="id">The identifier of the repository item to try and find</param>
		/// <returns>Task for teh async operation - result contains repository item, otherwise throws exception if no item is found.</returns>
		Task<T> GetAsync(string id);

		/// <summary>
		/// Retrieve all the items in the repository (used to enumerate an entire repository).
		/// </summary>
		/// <returns>Task for the async operation - which contains an IEnumerator with all repository items</returns>
		Task<IEnumerable<T>> GetAllAsync();

		/// <summary>
		/// Remove a specific item from the repository.
		/// </summary>
		/// <param name="id">The identifier of a specific item, if found it will be remove - otherwise no operation takes place and no exception is thrown.</param>
		/// <returns>Task for the async operation</returns>
		Task RemoveAsync(string id);

		/// <summary>
		/// Remove all of the items in the repository. This is necessary when a repository needs to be reset.
		/// </summary>
		/// <returns>Task for the async operation</returns>
		Task RemoveAllAsync();

		#endregion
	}
}
