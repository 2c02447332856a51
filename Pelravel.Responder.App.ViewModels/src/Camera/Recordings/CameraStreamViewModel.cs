/*
 * Turns one camera stream into a playable media source, passing its URI, its media type and an
 * auth token to MediaSource. Every stream, live or DVR, is played as a DASH source, and ToString
 * returns the stream's position so lists that show items by ToString display it.
 */
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Media;

namespace Pelravel.Responder.App.ViewModels.Camera.Recordings
{
    public class CameraStreamViewModel
    {
        private readonly ICameraStream _cameraStream;

        public CameraStreamViewModel(ICameraStream cameraStream, string authToken)
        {
            _cameraStream = cameraStream;
            var mediaType = GenerateMediaType(cameraStream.MediaType);
            MediaSource = new MediaSource(cameraStream.Uri, mediaType, true, authToken);
        }

        public string Position => _cameraStream.Position;
        public MediaSource MediaSource { get; }

        public override string ToString()
        {
            return Position;
        }

        private static MediaSourceType GenerateMediaType(CameraStreamMediaType mediaType)
        {
            return MediaSourceType.Dash;
        }
    }
}
