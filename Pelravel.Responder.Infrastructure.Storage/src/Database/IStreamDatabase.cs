/*
 * Declares raw stream storage with the same scope, path and id addressing as the object database,
 * but callers supply serialization as writer and reader callbacks.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Storage.Database
{
	public interface IStreamDatabase
	{
		/// <summary>
		/// The writer callback is handed a Stream and returns a Task, so item content can be
		/// produced asynchronously.
		/// </summary>
		Task PutAsync(RepositoryScope scope, string[] path, string id, global::System.Func<Stream, Task> writer);
		Task<T> TryGetAsync<T>(RepositoryScope scope, string[] path, string id, global::System.Func<Stream, Task<T>> reader);
		Task<T> GetAsync<T>(RepositoryScope scope, string[] path, string id, global::System.Func<Stream, Task<T>> reader);
		Task<IEnumerable<T>> GetAllAsync<T>(RepositoryScope scope, string[] path, global::System.Func<Stream, Task<T>> reader);
		Task<Stream> OpenReadStreamAsync(RepositoryScope scope, string[] path, string id);
		Task RemoveAsync(RepositoryScope scope, string[] path, string id);
		Task RemoveAllAsync(RepositoryScope scope, string[] path);
		Task<bool> ContainsAsync(RepositoryScope scope, string[] path, string id);
		/// <summary>
		/// Returns ids only, whereas GetAllAsync returns reader results.
		/// </summary>
		Task<IReadOnlyCollection<string>> ListIdsAsync(RepositoryScope scope, string[] path);
	}
}
