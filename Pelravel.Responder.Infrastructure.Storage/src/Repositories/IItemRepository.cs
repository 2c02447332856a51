using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories
{
	/// <summary>
	/// An item repository is a simple type of repository that stores a single serialized item. This is different than the collection repository as it does not have a string/guid as its key -
	/// it relies enturely on the type of the repository. This can be used for user specific settings, etc., in that the type would be some sort of settings object for that repository for its
	/// specific usage.
	/// </summary>
	public interface IItemRepository<T> where T : class
	{
		#region Methods

		/// <summary>
		/// Determine if the item repository contains a value.
		/// </summary>
		/// <returns>Task for the async operation - containing true if the repository has a value, otherwise false.</returns>
		Task<bool> HasValueAsync();

		/// <summary>
		/// Try and get a value from this repository.
		/// </summary>
		/// <returns>Task for the async operation - containing the stored value, othewise null if no value exists</returns>
		Task<T> TryGetAsync();

		/// <summary>
		/// Try and get a value from this repository.
		/// </summary>
		/// <returns>Task for the async operation - containing the stored value, otherwise throws exception if no value exists.</returns>
		Task<T> GetAsync();

		/// <summary>
		/// Put a value into this repository.
		/// </summary>
		/// <param name="value">The value/object to serialize and save into the repository.</param>
		/// <returns>Task for the async operation.</returns>
		Task PutAsync(T value);

		/// <summary>
		/// Remove any value in this repository.
		/// </summary>
		/// <returns>Task for the async operation</returns>
		Task RemoveAsync();

		#endregion
	}
}
