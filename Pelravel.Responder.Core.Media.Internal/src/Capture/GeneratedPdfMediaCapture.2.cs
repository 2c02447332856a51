/*
 * Wraps a PDF stream that already exists as an evidence recording: capture copies it into the
 * stream the caller provides, and a capture error throws a ResponderException.
 */
using Pelravel.Responder.Core.Media.Internal.Evidence.Media;
using Pelravel.Responder.Infrastructure.Util.Exceptions;

namespace Pelravel.Responder.Core.Media.Internal.Capture;

public class GeneratedPdfMediaCapture : IEvidenceMediaRecording
{
    private readonly Stream _sourceStream;

    public GeneratedPdfMediaCapture(Stream sourceStream)
    {
        _sourceStream = sourceStream;
    }

#pragma warning disable VSTHRD200 // We cannot start writing to the stream until it gets provided
    public async Task CaptureAsync(Stream stream)
    {
        // Disposes the source after the copy, even when the copy fails, so an instance can capture
        // only once.
        await using var sourceStream = _sourceStream;
        await _sourceStream.CopyToAsync(stream);
    }
#pragma warning restore VSTHRD200

    public void NotifyCaptureError()
    {
        throw new ResponderException("Failed to capture pdf stream");
    }
}
