/*
 * Wraps an already generated PDF stream as a recording: capturing copies it into the target
 * stream.
 */
using System.IO;
using Pelravel.Responder.Core.Media.Internal.Evidence.Media;
using Pelravel.Responder.Infrastructure.Util.Exceptions;

namespace Pelravel.Responder.Core.Media.Internal.Capture
{
    public class GeneratedPdfMediaCapture : IEvidenceMediaRecording
    {
        private readonly Stream _sourceStream;

        public GeneratedPdfMediaCapture(Stream sourceStream)
        {
            _sourceStream = sourceStream;
        }

        public async Task CaptureAsync(Stream stream)
        {
            var sourceStream = _sourceStream;
            
            try
            {
                // The source is disposed whether or not the copy succeeds, so one instance can
                // capture only once.
                await _sourceStream.CopyToAsync(stream);
            }
            finally
            {
                if (sourceStream != null)
                {
                    await sourceStream.DisposeAsync();
                }
            }
        }

        public void NotifyCaptureError()
        {
            // A capture error is raised to the caller as a ResponderException rather than
            // recorded.
            throw new ResponderException("Failed to capture pdf stream");
        }
    }
}
