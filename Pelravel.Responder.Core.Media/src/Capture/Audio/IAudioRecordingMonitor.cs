/*
 * Recording monitor that also reports audio volume levels through an event.
 */
using Pelravel.Responder.Core.Media.Capture.Media;

namespace Pelravel.Responder.Core.Media.Capture.Audio;

public interface IAudioRecordingMonitor : IMediaRecordingMonitor
{
    event System.EventHandler<double>? VolumeChanged;
}
