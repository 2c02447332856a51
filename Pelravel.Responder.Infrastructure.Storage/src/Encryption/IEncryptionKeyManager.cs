/*
 * Supplies a key for each repository scope, and an awaitable condition for when global encryption
 * can be used.
 */
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;

namespace Pelravel.Responder.Infrastructure.Storage.Encryption
{
	#region Interfaces

	public interface IEncryptionKeyManager
	{
		public IAwaitableCondition GlobalEncryptionAvailable { get; }
		public IEncryptionKey GetKeyForScope(RepositoryScope scope);
	}

	#endregion
}
