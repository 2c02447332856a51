/*
 * A stream that one thread writes into and another reads from, e.g. packets from a socket read by a
 * parser. Each Write queues a copy of its bytes; Read blocks until bytes are queued and returns
 * them in order. The capacity bounds how many writes may wait unread, and Write blocks while it is
 * reached. Disposing ends the stream: reads return what is left and then 0, and writes throw.
 */
using System.Collections.Concurrent;
using System.IO;

namespace Pelravel.Responder.Infrastructure.Util.Streams;

public class BlockingStream : Stream
{
    private readonly BlockingCollection<byte[]> _chunks;
    private byte[] _current = [];
    private int _currentPosition;

    public BlockingStream(int capacity)
    {
        _chunks = new BlockingCollection<byte[]>(capacity);
    }

    public override bool CanRead => true;

    public override bool CanSeek => false;

    public override bool CanWrite => !_chunks.IsAddingCompleted;

    public override long Length => throw new NotSupportedException();

    public override long Position
    {
        get => throw new NotSupportedException();
        set => throw new NotSupportedException();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (count == 0)
        {
            return 0;
        }

        if (_currentPosition == _current.Length)
        {
            // False once the stream is disposed and every queued write has been read.
            if (!_chunks.TryTake(out var next, Timeout.Infinite))
            {
                return 0;
            }

            _current = next;
            _currentPosition = 0;
        }

        var read = Math.Min(count, _current.Length - _currentPosition);
        Array.Copy(_current, _currentPosition, buffer, offset, read);
        _currentPosition += read;
        return read;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (count > 0)
        {
            _chunks.Add(buffer.AsSpan(offset, count).ToArray());
        }
    }

    public override void Flush()
    {
    }

    public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

    public override void SetLength(long value) => throw new NotSupportedException();

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _chunks.CompleteAdding();
        }

        base.Dispose(disposing);
    }
}
