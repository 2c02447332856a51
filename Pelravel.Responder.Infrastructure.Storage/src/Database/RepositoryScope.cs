/*
 * Scope values that the storage, key and location interfaces take to select data.
 */
namespace Pelravel.Responder.Infrastructure.Storage.Database
{
	public enum RepositoryScope
	{
		Global,
		Agency,
		UserInAgency,
		UserOnly
	}
}
