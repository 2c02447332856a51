/*
 * Wraps a given stream in an encrypting or decrypting stream, chosen by content type and
 * repository scope.
 */
using System.IO;
using Pelravel.Responder.Infrastructure.Storage.Database;

namespace Pelravel.Responder.Infrastructure.Storage.Encryption
{
	/// <summary>
	/// Content kind passed alongside the scope when a stream is wrapped.
	/// </summary>
	public enum EncryptedContentType
	{
		Json,
		Stream,
		Logs,
	}
	
	public interface IStreamEncryption
	{
		public Stream CreateDecryptingStream(Stream stream, EncryptedContentType contentType, RepositoryScope scope);
		public Stream CreateEncryptingStream(Stream stream, EncryptedContentType contentType, RepositoryScope scope);
	}
}
