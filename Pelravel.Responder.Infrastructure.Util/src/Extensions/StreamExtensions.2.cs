/*
 * Reads a fixed number of bytes, or the rest of a stream, into a new byte array. ReadToEndAsync
 * sizes the array from the remaining length on seekable streams and otherwise buffers through a
 * MemoryStream.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class StreamExtensions
{
    public static byte[] ReadExactly(this Stream stream, int count)
    {
        var result = new byte[count];
        // This resolves to the Stream's own ReadExactly, which keeps reading until the buffer is
        // full and throws EndOfStreamException if the stream ends first.
        stream.ReadExactly(result);

        return result;
    }

    public static async Task<byte[]> ReadExactlyAsync(this Stream stream, int count)
    {
        return await ReadExactlyAsync(stream, count, CancellationToken.None);
    }

    public static async Task<byte[]> ReadExactlyAsync(this Stream stream, int count, CancellationToken cancellationToken)
    {
        var buffer = new byte[count];
        await stream.ReadExactlyAsync(buffer, cancellationToken);
        return buffer;
    }

    public static async Task<byte[]> ReadToEndAsync(this Stream stream)
    {
        return await ReadToEndAsync(stream, CancellationToken.None);
    }

    public static async Task<byte[]> ReadToEndAsync(this Stream stream, CancellationToken cancellationToken)
    {
        // Optimization that sets the capacity upfront instead of copying multiple times
        if (stream.CanSeek)
        {
            var remainingBytes = stream.Length - stream.Position;
            // This check comes before the cast because a larger value would overflow int.
            if (remainingBytes > int.MaxValue)
            {
                throw new InvalidOperationException("Stream is too large to read into byte[]");
            }

            // This calls the count-based overload in this class: Length 100 at Position 40 reads
            // exactly 60 bytes.
            return await stream.ReadExactlyAsync((int)remainingBytes, cancellationToken);
        }

        // Use a memory stream as a buffer for non-seekable streams
        using var memoryStream = new MemoryStream();
        await stream.CopyToAsync(memoryStream, cancellationToken);
        // ToArray copies only the bytes written, not the MemoryStream's larger internal buffer.
        return memoryStream.ToArray();
    }
}
