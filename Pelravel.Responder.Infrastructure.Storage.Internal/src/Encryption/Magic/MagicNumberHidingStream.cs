/*
 * Presents an inner stream as if its leading four-byte magic number were absent, shifting
 * positions, lengths and absolute seeks by that size. Reads and writes pass through unchanged, so
 * the inner stream is expected to sit at or past the header.
 */
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Chunked;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Magic;

public class MagicNumberHidingStream : DelegatingStream
{
    private readonly Stream _innerStream;
    private const int s_magicNumberOffset = MagicNumberConverter.ByteCount;

    public MagicNumberHidingStream(Stream innerStream) : base(innerStream, canRead: true, canSeek: true, canWrite: true)
    {
        _innerStream = innerStream;
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        if (origin == SeekOrigin.Begin)
        {
            offset = IncreaseByMagicNumberLength(offset);
        }
        // Current and End are relative origins, so only Begin is shifted. For example, Seek(10,
        // Begin) moves the inner stream to 14 and returns the mapped position, 10.
        _innerStream.Seek(offset, origin);
        return Position;
    }

    public override void SetLength(long value)
    {
        // SetLength(100) makes the inner stream 104 bytes long, so the header is kept.
        _innerStream.SetLength(IncreaseByMagicNumberLength(value));
    }

    public override long Length => ReduceByMagicNumberLength(_innerStream.Length);

    public override long Position
    {
        get => ReduceByMagicNumberLength(_innerStream.Position);
        set => _innerStream.Position = IncreaseByMagicNumberLength(value);
    }

    private long IncreaseByMagicNumberLength(long length)
    {
        return length + s_magicNumberOffset;
    }

    private long ReduceByMagicNumberLength(long length)
    {
        return length - s_magicNumberOffset;
    }
}
