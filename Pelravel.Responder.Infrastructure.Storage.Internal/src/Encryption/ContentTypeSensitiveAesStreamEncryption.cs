/*
 * Picks plain AES, chunked AES or XTS by content type when writing, and records the choice as a
 * magic number ahead of the encrypted data. Reading ignores the requested content type when
 * choosing, and dispatches only on the magic number found in the stream. Data therefore stays
 * readable whichever scheme wrote it. The chunked scheme is built here over the same AES instance.
 */
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Chunked;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Magic;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Xts;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption;

public class ContentTypeSensitiveAesStreamEncryption : IStreamEncryption
{
    private readonly IStreamEncryption _aesEncryption;
    private readonly XtsStreamEncryption _xtsEncryption;
    private readonly IStreamEncryption _chunkedEncryption;

    public ContentTypeSensitiveAesStreamEncryption(AesStreamEncryption aesEncryption,
        XtsStreamEncryption xtsEncryption)
    {
        _aesEncryption = aesEncryption;
        _xtsEncryption = xtsEncryption;
        _chunkedEncryption = new ChunkedStreamEncryption(aesEncryption);
    }

    public Stream CreateEncryptingStream(Stream stream, EncryptedContentType contentType, RepositoryScope scope)
    {
        IStreamEncryption encryption;
        MagicNumber magicNumber;

        switch (contentType)
        {
            case EncryptedContentType.Stream:
                encryption = _xtsEncryption;
                magicNumber = MagicNumber.XtsAesEncrypted;
                break;

            case EncryptedContentType.Logs:
                encryption = _chunkedEncryption;
                magicNumber = MagicNumber.VariableChunkedAesEncrypted;
                break;

            // Any content type other than Stream or Logs falls back to plain AES.
            default:
                encryption = _aesEncryption;
                magicNumber = MagicNumber.AesEncrypted;
                break;
        }

        // A non-seekable stream always gets the marker, and a seekable one only at position 0. A
        // seekable stream already past 0, such as one being appended to, keeps the marker it has.
        if (!stream.CanSeek || stream.Position == 0)
        {
            stream.WriteMagicNumber(magicNumber);
        }

        return encryption.CreateEncryptingStream(stream, contentType, scope);
    }

    public Stream CreateDecryptingStream(Stream stream, EncryptedContentType contentType, RepositoryScope scope)
    {
        // The content type argument is only passed through; the magic number alone selects the
        // decryptor.
        MagicNumber magicNumber = stream.ReadMagicNumber();

        IStreamEncryption? encryption = magicNumber switch
        {
            MagicNumber.XtsAesEncrypted => _xtsEncryption,
            MagicNumber.VariableChunkedAesEncrypted => _chunkedEncryption,
            MagicNumber.AesEncrypted => _aesEncryption,
            _ => null
        };

        if (encryption == null)
        {
            throw new UnsupportedMagicNumberException();
        }

        return encryption.CreateDecryptingStream(stream, contentType, scope);
    }
    }

    /// <summary>
    /// Derives from IOException, so callers that handle I/O errors on the stream also catch unknown
    /// markers.
    /// </summary>
    public class UnsupportedMagicNumberException : IOException;
