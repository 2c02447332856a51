/*
 * Builds the objects for one photo capture. CreateEvidenceItem registers a new photo evidence item
 * under a fresh GUID string and marks it as capturing JPEG content. CreateMediaDeviceCapture wraps
 * the chosen device in a PhotoMediaDeviceCapture set up for video-only streaming. The factory
 * keeps no per-capture state, and every object it creates shares its evidence service and logger.
 */
using Microsoft.Extensions.Logging;
using System;
using Windows.Media.Capture;
using Windows.Media.MediaProperties;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Photo;

/// <summary>
/// Implementation of <see cref="IEvidenceMediaCaptureFactory"/> for photo capture.
/// </summary>
public class PhotoMediaCaptureFactory : IEvidenceMediaCaptureFactory
{
    public const string ContentType = "image/jpeg";
        
    private readonly IInternalEvidenceService _evidenceService;
    private readonly ILogger<IMediaDeviceCapture> _logger;

    public PhotoMediaCaptureFactory(IInternalEvidenceService evidenceService, ILogger<IMediaDeviceCapture> logger)
    {
        _evidenceService = evidenceService;
        _logger = logger;
    }

    public IInternalEvidenceItem CreateEvidenceItem()
    {
        var evidenceId = Guid.NewGuid().ToString();
        var evidenceItem = _evidenceService.GetOrCreateInternalItem(evidenceId, EvidenceType.Photo);

        evidenceItem.SetCapturing(ContentType);
        return evidenceItem;
    }
    
    public IMediaDeviceCapture CreateMediaDeviceCapture(IMediaDeviceInfo device)
    {
        // The CPU memory preference makes frames arrive as software bitmaps, which is the form
        // VideoPreviewMonitor reads through VideoMediaFrame.SoftwareBitmap.
        var settings = new MediaCaptureInitializationSettings()
        {
            VideoDeviceId = device.Id,
            StreamingCaptureMode = StreamingCaptureMode.Video,
            MemoryPreference = MediaCaptureMemoryPreference.Cpu
        };

        return new PhotoMediaDeviceCapture(_logger, settings);
    }
}
