/*
 * Declares byte and stream storage keyed by a type value and an id; TType is contravariant, so a
 * repository for a base type can be used where one for a derived type is expected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories
{
	public interface IStreamRepository<in TType>
	{
		Task PutAsync(TType type, string id, byte[] bytes);
		Task PutAsync(TType type, string id, Func<Stream, Task> writer);
		Task<byte[]> GetAsync(TType type, string id);
		Task<Stream> OpenReadStreamAsync(TType type, string id);
		Task<T> GetAsync<T>(TType type, string id, Func<Stream, Task<T>> reader);
		Task GetAsync(TType type, string id, Func<Stream, Task> reader);
		Task RemoveAsync(TType type, string id);
		Task RemoveAllAsync(TType type);
		/// <summary>
		/// IdExists and GetAllIds are synchronous, unlike the other members.
		/// </summary>
		bool IdExists(TType type, string id);
		IEnumerable<string> GetAllIds(TType type);
	}
}
