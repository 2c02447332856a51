/*
 * Prepares video evidence recording in two separate calls. One registers a new evidence item under
 * a fresh GUID and marks it as capturing MP4. The other builds a capture session for a chosen
 * device, so the caller has to pair the item with the capture itself.
 */
using System;
using Windows.Media.Capture;
using Windows.Media.MediaProperties;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Internal.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Video
{
    public class VideoMediaCaptureFactory : IEvidenceMediaCaptureFactory
    {
        public const string ContentType = "video/mp4";
        
        private readonly IInternalEvidenceService _evidenceService;
        private readonly ILogger<IMediaDeviceCapture> _logger;

        public VideoMediaCaptureFactory(IInternalEvidenceService evidenceService, ILogger<IMediaDeviceCapture> logger)
        {
            _evidenceService = evidenceService;
            _logger = logger;
        }

        public IInternalEvidenceItem CreateEvidenceItem()
        {
            var evidenceId = Guid.NewGuid().ToString();
            var evidenceItem = _evidenceService.GetOrCreateInternalItem(evidenceId, EvidenceType.Video);
            evidenceItem.SetCapturing(ContentType);
            return evidenceItem;
        }

        public IMediaDeviceCapture CreateMediaDeviceCapture(IMediaDeviceInfo device)
        {
            // Auto quality lets the encoder take its settings from the camera's current format
            // instead of a fixed preset.
            var profile = MediaEncodingProfile.CreateMp4(
                VideoEncodingQuality.Auto);

            // Audio and video are both captured, and the default microphone is used because no
            // AudioDeviceId is set. The CPU memory preference delivers frames in system memory,
            // where SoftwareBitmap pixel copies can reach them.
            var settings = new MediaCaptureInitializationSettings
            {
                VideoDeviceId = device.Id,
                StreamingCaptureMode = StreamingCaptureMode.AudioAndVideo,
                MemoryPreference = MediaCaptureMemoryPreference.Cpu
            };

            return new MediaDeviceCapture(_logger, settings, profile);
        }
    }
}
