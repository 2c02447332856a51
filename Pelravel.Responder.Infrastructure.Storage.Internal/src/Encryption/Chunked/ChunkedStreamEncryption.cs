/*
 * Wraps another stream encryption so that content is split into separately encrypted, delimited
 * chunks. Encrypting returns a ChunkedEncryptingStream and decrypting returns a
 * ChunkedDecryptingStream, and both pass the same inner encryption, content type and scope on to
 * each chunk.
 */
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Chunked;

public class ChunkedStreamEncryption : IStreamEncryption
{
    private readonly IStreamEncryption _innerEncryption;

    public ChunkedStreamEncryption(IStreamEncryption innerEncryption)
    {
        _innerEncryption = innerEncryption;
    }

    public virtual Stream CreateEncryptingStream(Stream stream, EncryptedContentType contentType, RepositoryScope scope)
    {
        return new ChunkedEncryptingStream(stream, _innerEncryption, contentType, scope);
    }

    public virtual Stream CreateDecryptingStream(Stream stream, EncryptedContentType contentType, RepositoryScope scope)
    {
        return new ChunkedDecryptingStream(stream, _innerEncryption, contentType, scope);
    }
}
