/*
 * A source of media that writes itself into a stream, with a hook for capture failures.
 */
using System.IO;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Media;

public interface IEvidenceMediaRecording
{
    Task CaptureAsync(Stream stream);
    void NotifyCaptureError();
}
