using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Storage.Database;

namespace Pelravel.Responder.Infrastructure.Storage.Manager
{
	/// <summary>
	/// A IStorageRepository is used to represent single-instance repositories (containing a collection of named keys and serializable data), and these
	/// are setup using single-point dependency injection only invoked by the IDataManagement system.
	/// </summary>
	public interface IStorageRepository
	{
		#region Properties

		public RepositoryScope Scope { get; }

		#endregion

		#region Methods

		Task LoadStorageRepositoryAsync();

		Task UnloadStorageRepositoryAsync();

		#endregion
	}
}
