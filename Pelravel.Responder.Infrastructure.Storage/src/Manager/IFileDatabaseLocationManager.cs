/*
 * Maps a repository scope to the file database location for that scope.
 */
using Pelravel.Responder.Infrastructure.Storage.Database;

namespace Pelravel.Responder.Infrastructure.Storage.Manager
{
	public interface IFileDatabaseLocationManager
	{
		public IFileDatabaseLocation GetFileDatabase(RepositoryScope scope);
	}
}
