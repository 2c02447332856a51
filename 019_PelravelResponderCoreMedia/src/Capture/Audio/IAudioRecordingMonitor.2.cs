using Pelravel.Responder.Core.Media.Capture.Media;
using System;

namespace Pelravel.Responder.Core.Media.Capture.Audio;

public interface IAudioRecordingMonitor : IMediaRecordingMonitor
{
    event EventHandler<double> VolumeChanged;
}
