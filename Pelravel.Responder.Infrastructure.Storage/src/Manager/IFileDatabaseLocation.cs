using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.Storage.Manager
{
	/// <summary>
	/// Expose file system database locations in an abstract way eliminating any direct file/directory manipulation allowing for easier
	/// unit testing. This is meant to be consumed by scoped database implementations.
	/// </summary>
	public interface IFileDatabaseLocation
	{
		public string GetItemPath(string id);
		public IReadOnlyCollection<string> GetItemIds();

		public IFileDatabaseLocation GetSubLocation(string name);
		
		public string GetRootPath();
	}
}
