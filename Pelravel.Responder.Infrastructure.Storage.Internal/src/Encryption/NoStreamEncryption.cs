/*
 * Pass-through IStreamEncryption that returns the given stream unchanged in both directions. It
 * writes no magic number and no IV, so data is stored as given.
 */
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption;

public class NoStreamEncryption : IStreamEncryption
{
    public Stream CreateDecryptingStream(Stream stream, EncryptedContentType _, RepositoryScope scope)
    {
        return stream;
    }

    public Stream CreateEncryptingStream(Stream stream, EncryptedContentType _, RepositoryScope scope)
    {
        return stream;
    }
    }
