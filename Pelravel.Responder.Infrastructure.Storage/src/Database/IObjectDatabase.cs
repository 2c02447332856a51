/*
 * Declares typed object storage where each item is addressed by a repository scope, a path of
 * string segments and an id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Storage.Database
{
	public interface IObjectDatabase
	{
		Task<DatabaseFormat> GetDatabaseFormatAsync(RepositoryScope scope);

		/// <summary>
		/// Even removal and existence checks take a type argument T alongside the address.
		/// </summary>
		Task PutAsync<T>(RepositoryScope scope, string[] path, string id, T value);
		Task<T> TryGetAsync<T>(RepositoryScope scope, string[] path, string id);
		Task<T> GetAsync<T>(RepositoryScope scope, string[] path, string id);
		Task<bool> ContainsAsync<T>(RepositoryScope scope, string[] path, string id);
		Task<IEnumerable<T>> GetAllAsync<T>(RepositoryScope scope, string[] path);
		Task RemoveAsync<T>(RepositoryScope scope, string[] path, string id);
		Task RemoveAllAsync<T>(RepositoryScope scope, string[] path);
	}
}
