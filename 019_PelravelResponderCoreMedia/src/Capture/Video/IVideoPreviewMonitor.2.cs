using Pelravel.Responder.Core.Media.Capture.Media;
using System;

namespace Pelravel.Responder.Core.Media.Capture.Video;

public interface IVideoPreviewMonitor : IMediaRecordingMonitor
{
    object VideoPreviewSource { get; }

    event EventHandler VideoPreviewSourceUpdated;
}
