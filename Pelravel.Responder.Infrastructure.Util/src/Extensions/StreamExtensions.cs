/*
 * Reads a fixed number of bytes, or the rest of a stream, into new byte arrays, in synchronous and
 * cancellable asynchronous forms.
 */
using System.IO;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class StreamExtensions
{
    public static byte[] ReadExactly(this Stream stream, int count)
    {

        byte[] buffer = new byte[count];
        // The instance method Stream.ReadExactly(Span<byte>) takes precedence over this extension,
        // so there is no recursion. It throws EndOfStreamException if the stream ends before count
        // bytes arrive.
        stream.ReadExactly(buffer);
        return buffer;
    }

    public static async Task<byte[]> ReadExactlyAsync(this Stream stream, int count)
    {
        return await ReadExactlyAsync(stream, count, CancellationToken.None);
    }

    public static async Task<byte[]> ReadExactlyAsync(this Stream stream, int count, CancellationToken cancellationToken)
    {
        byte[] buffer = new byte[count];
        await stream.ReadExactlyAsync(buffer, cancellationToken);
        return buffer;
    }

    public static async Task<byte[]> ReadToEndAsync(this Stream stream)
    {
        return await ReadToEndAsync(stream, CancellationToken.None);
    }

    public static async Task<byte[]> ReadToEndAsync(this Stream stream, CancellationToken cancellationToken)
    {
        // A seekable stream reports its size, so a single buffer of exact size is read from the
        // current position: length 100 at position 40 reads 60 bytes.
        if (stream.CanSeek)
        {
            // Exact size available
            long remaining = stream.Length - stream.Position;
            if (remaining > int.MaxValue)
                throw new InvalidOperationException("Stream is too large to read into byte[]");

            return await stream.ReadExactlyAsync((int)remaining, cancellationToken);
        }

        // Fallback: grow dynamically
        using var ms = new MemoryStream();
        // A non-seekable stream is copied into a growing MemoryStream, and ToArray then copies the
        // data once more.
        await stream.CopyToAsync(ms, cancellationToken);
        return ms.ToArray();
    }
}
