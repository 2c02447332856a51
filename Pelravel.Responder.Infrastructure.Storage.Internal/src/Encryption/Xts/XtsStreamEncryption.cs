/*
 * Wraps streams in a Rebex XtsStream keyed per repository scope, using 256-bit key settings.
 * Encrypting and decrypting share CreateStream, so one stream type serves both directions. The
 * underlying stream reaches XtsStream only through MagicNumberHidingStream.
 */
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Magic;
using Rebex;
using Rebex.Security;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Xts;

public class XtsStreamEncryption : IStreamEncryption
{
    private const string LicenceKey =
        "<REBEX_LICENSE_KEY>";

    private readonly IEncryptionKeyManager _encryptionKeyManager;

    /// <summary>
    /// Sets the library licence key once for the type, before the first instance is created.
    /// </summary>
    static XtsStreamEncryption()
    {
        Licensing.Key = LicenceKey;
    }

    /// <summary>
    /// One settings object is shared by every stream this instance creates.
    /// </summary>
    private readonly XtsSettings _xtsSettings = new() { KeySize = 256 };

    public XtsStreamEncryption(IEncryptionKeyManager encryptionKeyManager)
    {
        _encryptionKeyManager = encryptionKeyManager;
    }

    public Stream CreateDecryptingStream(Stream stream, EncryptedContentType contentType, RepositoryScope scope)
    {
        return CreateStream(stream, scope);
    }

    public Stream CreateEncryptingStream(Stream stream, EncryptedContentType contentType, RepositoryScope scope)
    {
        return CreateStream(stream, scope);
    }

    private Stream CreateStream(Stream stream, RepositoryScope scope)
    {
        MagicNumberHidingStream magicNumberHidingStream = new MagicNumberHidingStream(stream);
        // The key is fetched on each call, so every stream uses the key the manager returns for
        // the scope at that moment.
        byte[] key = _encryptionKeyManager.GetKeyForScope(scope).Value;
        return new XtsStream(magicNumberHidingStream, key, _xtsSettings);
    }
    }
