/*
 * Serves one byte range of a seekable stream as HTTP request content, so several chunk requests
 * can share one source. It seeks to the start, then copies at most 10000 bytes per read until it
 * reaches the range length. After each write it reports the running total and restarts the shared
 * cancellation source's 100-second timer, so the timeout measures stalls rather than total time.
 */
using System.Net;

namespace Pelravel.Responder.Core.GatewayClients.Internal.EvidenceStream;

public class TruncatingStreamSource : HttpContent
{
    const int BufferSize = 10000;

    private readonly Stream _source;
    private readonly long _start;
    private readonly long _length;
    private readonly BytesWrittenMonitor? _monitor;
    private readonly CancellationTokenSource _tokenSource;
    public TruncatingStreamSource(
        Stream source,
        long start,
        long length,
        BytesWrittenMonitor? monitor,
        CancellationTokenSource tokenSource)
    {
        _source = source;
        _start = start;
        _length = length;
        _monitor = monitor;
        _tokenSource = tokenSource;
    }

    protected override Task SerializeToStreamAsync(Stream destination, TransportContext? context) =>
        SerializeToStreamAsync(destination, context, CancellationToken.None);

    protected override async Task SerializeToStreamAsync(
        Stream destination,
        TransportContext? context,
        CancellationToken cancellationToken)
    {
        _source.Seek(_start, SeekOrigin.Begin);
        var buffer = new byte[BufferSize];
        long totalBytesRead = 0;
        while (totalBytesRead < _length)
        {
            // Example: a length of 25000 reads 10000, 10000, then 5000. The cast is safe because
            // the value never exceeds BufferSize.
            int size = (int)Math.Min(BufferSize, _length - totalBytesRead);
            int bytesRead = await _source.ReadAsync(buffer, 0, size, cancellationToken)
                .ConfigureAwait(false);
            // A source that ends before the range is complete throws instead of sending fewer
            // bytes than the declared Content-Length.
            if (bytesRead == 0)
                throw new EndOfStreamException("Error serializing chunk");
            totalBytesRead += bytesRead;
            await destination.WriteAsync(buffer, 0, bytesRead, cancellationToken).ConfigureAwait(false);
            _monitor?.Invoke(totalBytesRead);
            _tokenSource.CancelAfter(TimeSpan.FromSeconds(100));
        }
    }

    /// <summary>
    /// The length is always known, so the request declares a Content-Length equal to the range
    /// length.
    /// </summary>
    protected override bool TryComputeLength(out long length)
    {
        length = _length;
        return true;
    }

    public delegate void BytesWrittenMonitor(long totalBytesWritten);
}
