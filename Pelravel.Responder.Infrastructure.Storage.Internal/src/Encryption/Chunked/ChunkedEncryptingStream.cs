/*
 * A write-only stream that encrypts data in separate chunks. Written bytes pass through a new
 * inner encrypting stream backed by an in-memory buffer. Each Flush or Close seals that chunk,
 * escapes it, wraps it in start and end delimiters and appends it to the underlying stream. The
 * decrypting side can therefore recover every chunk that was sealed before the output stopped.
 */
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Chunked;

public class ChunkedEncryptingStream : DelegatingStream
{
    private readonly Stream _fullInnerStream;
    private readonly IStreamEncryption _innerEncryption;
    private readonly EncryptedContentType _contentType;
    private readonly RepositoryScope _scope;
    private MemoryStream _chunkInnerStream;
    private readonly CtrlCharEscaper _escaper = new CtrlCharEscaper();

    public ChunkedEncryptingStream(Stream innerStream, IStreamEncryption innerEncryption, EncryptedContentType contentType, RepositoryScope scope) 
        : base(canRead: false, canSeek: false, canWrite: true)
    {
        _fullInnerStream = innerStream;
        _innerEncryption = innerEncryption;
        _contentType = contentType;
        _scope = scope;
    }
        
    public override void Write(byte[] buffer, int offset, int count)
    {
        // Empty writes open no chunk, so a flush with nothing written emits no empty delimiter
        // pair.
        if (count <= 0)
        {
            return;
        }
        EnsureChunkStarted();
        base.Write(buffer, offset, count);
    }

    public override void Flush()
    {
        EndChunk();
    }

    public override void Close()
    {
        // With no open chunk there is nothing to seal, so only the underlying stream is closed.
        if (InnerStream is null)
        {
            _fullInnerStream.Close();
            return;
        }
        EndChunk();
        _fullInnerStream.Close();
        base.Close();
    }

    private void EnsureChunkStarted()
    {
        if (_chunkInnerStream is null)
        {
            StartChunk();
        }
    }

    private void StartChunk()
    {
        _chunkInnerStream = new MemoryStream();
        InnerStream = EncryptInnerStream(_chunkInnerStream);
    }

    private Stream EncryptInnerStream(Stream stream)
    {
        return _innerEncryption.CreateEncryptingStream(stream, _contentType, _scope);
    }

    private void EndChunk()
    {
        if (_chunkInnerStream is not null)
        {
            // Closing the encrypting stream first lets it finish writing into the buffer before
            // the buffer is copied out.
            InnerStream.Close();
            var buffer = _chunkInnerStream.ToArray();
            var encoded = _escaper.Encode(buffer, true);
            _fullInnerStream.Write(encoded, 0, encoded.Length);
            _fullInnerStream.Flush();
            InnerStream.Dispose();
            _chunkInnerStream.Dispose();
        }
        // Reset so that the next Write opens a new chunk with its own encrypting stream.
        _chunkInnerStream = null;
        InnerStream = null;
    }
}
