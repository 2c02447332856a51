/*
 * Checks the stored database format for one repository scope asynchronously.
 */
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Storage.Database;

namespace Pelravel.Responder.Infrastructure.Storage.Manager
{
	public interface IStorageFormatChecker
	{
		public Task CheckFormatAsync(RepositoryScope scope);
	}
}
