/*
 * Recording monitor exposing an untyped video preview source and an event raised when that source
 * updates.
 */
using Pelravel.Responder.Core.Media.Capture.Media;

namespace Pelravel.Responder.Core.Media.Capture.Video;

public interface IVideoPreviewMonitor : IMediaRecordingMonitor
{
   object? VideoPreviewSource { get; }
   event System.EventHandler VideoPreviewSourceUpdated;

}
