/*
 * Reads a stream made of delimited chunks, each escaped with CtrlCharEscaper and encrypted
 * separately by an inner encryption. It exposes their decrypted contents as one continuous
 * read-only stream. The base class's InnerStream holds the decrypting stream for the current
 * chunk; when that stream runs dry, the next chunk is parsed from the raw stream, decoded and
 * decrypted in memory. Chunks that are cut off or empty are skipped, so a partly written stream
 * still yields its complete chunks.
 */
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Chunked;

public class ChunkedDecryptingStream : DelegatingStream
{
    private readonly Stream _fullInnerStream;
    private readonly IStreamEncryption _innerEncryption;
    private readonly EncryptedContentType _contentType;
    private readonly RepositoryScope _scope;
    private readonly CtrlCharEscaper _escaper = new CtrlCharEscaper();

    public ChunkedDecryptingStream(Stream innerStream, IStreamEncryption innerEncryption, EncryptedContentType contentType, RepositoryScope scope) 
        : base(canRead: true, canSeek: false, canWrite: false)
    {
        _fullInnerStream = innerStream;
        _innerEncryption = innerEncryption;
        _contentType = contentType;
        _scope = scope;
    }
        
    public override int Read(byte[] buffer, int offset, int count)
    {
        // InnerStream is null until the first chunk is loaded, so the first call reads nothing
        // here and goes on to load a chunk.
        var result =  InnerStream is null ? 0 : base.Read(buffer, offset, count);
            
        // A zero read means the current chunk is exhausted. Only then is a new chunk loaded, and
        // if none remains the zero is returned as end of stream.
        if (result != 0 || !ReadNextValidChunk())
        {
            return result;
        }

        return base.Read(buffer, offset, count);
    }

    private bool ReadNextValidChunk()
    {
        bool? result = null;
        // Retries after each incomplete chunk. For example, for raw bytes {abc{def} the first
        // attempt stops at the second '{' and throws, and the next attempt reads def up to '}' and
        // loads it.
        while (result is null)
        {
            try
            {
                result = ReadNextChunk();
            }
            catch (IncompleteChunkException)
            {
                // swallow exceptions as invalid chunk data is expected
            }
        }
        return (bool)result;
    }

    private bool ReadNextChunk()
    {
        var ms = new MemoryStream();
            
        var b = _fullInnerStream.ReadByte();
        if (b == -1)
        {
            return false;
        }

        // The opening delimiter is optional because a failed attempt that stopped on a Start byte
        // has already consumed it.
        if (b == _escaper.Start)
        {
            b = _fullInnerStream.ReadByte();
        }
            
        while (b != _escaper.End && b != -1 && b != _escaper.Start)
        {
            if(b != _escaper.Start && b != _escaper.End)
                ms.WriteByte((byte)b); 
            b = _fullInnerStream.ReadByte();
        }

        // A chunk counts only when closed by End and non-empty. Reaching end of input throws here
        // too; the retry then reads -1 and returns false.
        if (b == _escaper.End && ms.Length > 0)
        {
            var bytes = ms.ToArray();
            var data = _escaper.Decode(bytes);
            InnerStream = DecryptInnerStream(new MemoryStream(data));
            return true;
        }

        throw new IncompleteChunkException();
    }

    private Stream DecryptInnerStream(Stream stream)
    {
        return _innerEncryption.CreateDecryptingStream(stream, _contentType, _scope);
    }

    private class IncompleteChunkException : IOException
    {
    }
}
