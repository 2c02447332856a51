/*
 * Exposes an encryption key as its raw bytes through Value.
 */
namespace Pelravel.Responder.Infrastructure.Storage.Encryption
{
	#region Interfaces

	public interface IEncryptionKey
	{
		byte[] Value { get; }
	}

	#endregion
}
