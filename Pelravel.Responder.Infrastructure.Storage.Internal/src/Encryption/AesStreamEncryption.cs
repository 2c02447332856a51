/*
 * Wraps streams in AES CryptoStreams keyed per repository scope, with a fresh IV stored in plain
 * form ahead of the ciphertext. Writing emits the IV and then the encrypted data. Reading consumes
 * the same number of IV bytes, then decrypts the rest with the scope's key.
 */
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System.Security.Cryptography;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption;

public class AesStreamEncryption : IStreamEncryption
{
    private readonly IEncryptionKeyManager _encryptionKeyManager;

    public AesStreamEncryption(IEncryptionKeyManager encryptionKeyManager)
    {
        _encryptionKeyManager = encryptionKeyManager;
    }

    public Stream CreateDecryptingStream(Stream stream, EncryptedContentType _, RepositoryScope scope)
    {
        using Aes aes = Aes.Create();

        byte[] key = GetKey(scope);
        // The IV length comes from a new Aes instance (16 bytes for AES), so the reader takes
        // exactly as many bytes as the writer put down.
        byte[] iv = stream.ReadExactly(aes.IV.Length);

        return new CryptoStream(stream, aes.CreateDecryptor(key, iv), CryptoStreamMode.Read);
    }

    public Stream CreateEncryptingStream(Stream stream, EncryptedContentType _, RepositoryScope scope)
    {
        using Aes aes = Aes.Create();

        byte[] key = GetKey(scope);
        aes.Key = key;
        // Aes.Create supplies a random IV, so each encrypted stream gets its own. The IV is
        // written unencrypted before any CryptoStream output.
        byte[] iv = aes.IV;
        stream.Write(iv, 0, iv.Length);
        return new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write);
    }

    private byte[] GetKey(RepositoryScope scope)
    {
        return _encryptionKeyManager.GetKeyForScope(scope).Value;
    }
    }
