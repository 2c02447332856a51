/*
 * A monitor that a capture session feeds while it monitors or records; the audio level and video
 * preview monitors build on it.
 */
namespace Pelravel.Responder.Core.Media.Capture.Media;

public interface IMediaRecordingMonitor
{
}
