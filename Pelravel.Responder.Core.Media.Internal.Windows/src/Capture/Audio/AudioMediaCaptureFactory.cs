/*
 * Audio capture: the evidence item is an audio item recorded as an MP4 audio file (AAC), from the
 * chosen microphone.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;
using Windows.Media.Capture;
using Windows.Media.MediaProperties;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Audio;

public class AudioMediaCaptureFactory : IEvidenceMediaCaptureFactory
{
    /// <summary>
    /// The content type stored on each new evidence item matches the M4A (MP4 audio) profile chosen
    /// in CreateMediaDeviceCapture.
    /// </summary>
    public const string ContentType = "audio/mp4";

    private readonly IInternalEvidenceService _evidenceService;
    private readonly ILogger<IMediaDeviceCapture> _logger;

    public AudioMediaCaptureFactory(IInternalEvidenceService evidenceService, ILogger<IMediaDeviceCapture> logger)
    {
        _evidenceService = evidenceService;
        _logger = logger;
    }

    public IInternalEvidenceItem CreateEvidenceItem()
    {
        // A fresh GUID as the id means the get-or-create call in practice creates a new item
        // rather than finding an earlier one.
        var evidenceId = Guid.NewGuid().ToString();
        var evidenceItem = _evidenceService.GetOrCreateInternalItem(evidenceId, EvidenceType.Audio);
        // The item is marked as capturing, with the format the recorder will write, before any
        // recording starts.
        evidenceItem.SetCapturing(ContentType);
        return evidenceItem;
    }

    public IMediaDeviceCapture CreateMediaDeviceCapture(IMediaDeviceInfo device)
    {
        // With Auto quality, Windows picks the AAC bitrate and sample rate for the M4A container.
        var profile = MediaEncodingProfile.CreateM4a(AudioEncodingQuality.Auto);

        // Audio-only streaming from the chosen microphone, with the CPU memory preference so
        // frames arrive in system memory rather than on the GPU.
        var settings = new MediaCaptureInitializationSettings
        {
            AudioDeviceId = device.Id,
            StreamingCaptureMode = StreamingCaptureMode.Audio,
            MemoryPreference = MediaCaptureMemoryPreference.Cpu
        };

        return new MediaDeviceCapture(_logger, settings, profile);
    }
}
