/*
 * A stream that forwards every operation to a replaceable inner stream. Subclasses can swap
 * InnerStream at run time and override only the members they change. The capability flags can be
 * fixed at construction; when left null, they follow the inner stream's own values.
 */
namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Chunked;

public class DelegatingStream : Stream
{
    private readonly bool? _canRead;
    private readonly bool? _canSeek;
    private readonly bool? _canWrite;
    /// <summary>
    /// May be null when the stream is built without one. Until it is set, forwarding members
    /// dereference null, except Close and any capability flag fixed at construction.
    /// </summary>
    private Stream _innerStream;

    public DelegatingStream()
    {
    }

    public DelegatingStream(Stream innerStream)
    {
        _innerStream = innerStream;
    }

    public DelegatingStream(Stream innerStream, bool? canRead, bool? canSeek, bool? canWrite)
    {
        _innerStream = innerStream;
        _canRead = canRead;
        _canSeek = canSeek;
        _canWrite = canWrite;
    }

    public DelegatingStream(bool? canRead, bool? canSeek, bool? canWrite)
    {
        _canRead = canRead;
        _canSeek = canSeek;
        _canWrite = canWrite;
    }

    public virtual Stream InnerStream
    {
        get => _innerStream;
        set => _innerStream = value;
    }

    public override bool CanRead => _canRead ?? _innerStream.CanRead;
    public override bool CanSeek => _canSeek ?? _innerStream.CanSeek;
    public override bool CanWrite => _canWrite ?? _innerStream.CanWrite;

    public override long Length => _innerStream.Length;

    public override long Position
    {
        get => _innerStream.Position;
        set => _innerStream.Position = value;
    }

    public override void Flush()
    {
        _innerStream.Flush();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return _innerStream.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return _innerStream.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        _innerStream.SetLength(value);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        _innerStream.Write(buffer, offset, count);
    }

    /// <summary>
    /// Null-conditional, so closing a stream that never received an inner stream does nothing.
    /// </summary>
    public override void Close()
    {
        _innerStream?.Close();
    }
}
