/*
 * Creates EvidenceMediaCapture instances for audio, video and photo evidence. Each instance is
 * wired to the matching platform capture factory and shares one uploader, location recorder and
 * time provider with the others. The service also owns three device watchers: it starts them when
 * a session starts, stops them when it ends and disposes them on Dispose. Recording and preview
 * monitors come from injected factories. Callers pass one of these monitors back into the matching
 * Create*Capture method, and that method casts it to the engine interface that the capture drives.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Audio;
using System;
using Pelravel.Responder.Core.Media.Capture.Audio;
using Pelravel.Responder.Core.Media.Capture.Video;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Core.Media.Internal.Evidence.Media;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Photo;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Barcode;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Video;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;

/// <summary>
/// Holds no reference to the captures it creates, so disposing the service does not stop or dispose
/// them.
/// </summary>
public class EvidenceMediaCaptureService : IEvidenceMediaCaptureService, ISessionAware, IDisposable
{
    private readonly ILogger<IEvidenceMediaCapture> _logger;
    private readonly AudioMediaCaptureFactory _audioFactory;
    private readonly VideoMediaCaptureFactory _videoFactory;
    private readonly PhotoMediaCaptureFactory _photoFactory;
    private readonly IEvidenceMediaCaptureUploader _uploader;
    private readonly IFactory<IAudioRecordingMonitor> _audioRecordingFactory;
    private readonly IFactory<IVideoPreviewMonitor> _videoPreviewFactory;
    private readonly AudioDeviceWatcher _audioDeviceWatcher;
    private readonly VideoDeviceWatcher _videoDeviceWatcher;
    private readonly BarcodeDeviceWatcher _barcodeDeviceWatcher;
    private readonly ILocationServiceRecorder _locationServiceRecorder;
    private readonly ITimeProvider _timeProvider;

    public EvidenceMediaCaptureService(ILogger<IEvidenceMediaCapture> logger,
        AudioMediaCaptureFactory audioFactory,
        VideoMediaCaptureFactory videoFactory,
        PhotoMediaCaptureFactory photoFactory,
        IEvidenceMediaCaptureUploader uploader,
        IFactory<IAudioRecordingMonitor> audioRecordingFactory,
        IFactory<IVideoPreviewMonitor> videoPreviewFactory,
        ILocationServiceRecorder locationServiceRecorder,
        ITimeProvider timeProvider)
    {
        _logger = logger;
        _audioFactory = audioFactory;
        _videoFactory = videoFactory;
        _photoFactory = photoFactory;
        _uploader = uploader;
        _audioRecordingFactory = audioRecordingFactory;
        _videoPreviewFactory = videoPreviewFactory;
        _locationServiceRecorder = locationServiceRecorder;
        _timeProvider = timeProvider;
        // The watchers are built here rather than injected, so this service owns their lifetime.
        _audioDeviceWatcher = new AudioDeviceWatcher();
        _videoDeviceWatcher = new VideoDeviceWatcher();
        _barcodeDeviceWatcher = new BarcodeDeviceWatcher();
    }

    /// <summary>
    /// Exposed through the narrower IMediaDeviceMonitor interface, so callers cannot start or stop
    /// the watchers.
    /// </summary>
    public IMediaDeviceMonitor AudioDeviceWatcher => _audioDeviceWatcher;
    public IMediaDeviceMonitor VideoDeviceWatcher => _videoDeviceWatcher;
    public IMediaDeviceMonitor BarcodeDeviceWatcher => _barcodeDeviceWatcher;

    public IAudioRecordingMonitor CreateAudioRecordingMonitor() => _audioRecordingFactory.Create();

    public IVideoPreviewMonitor CreateVideoPreviewMonitor() => _videoPreviewFactory.Create();

    /// <summary>
    /// The explicit cast throws InvalidCastException if the monitor does not also implement
    /// IMediaRecordingMonitorEngine; a null monitor passes through, and the capture then runs
    /// without a monitor.
    /// </summary>
    public IEvidenceMediaCapture CreateAudioCapture(IMediaDeviceInfo deviceInfo, IAudioRecordingMonitor recordingMonitor)
        => new EvidenceMediaCapture(_logger, deviceInfo, (IMediaRecordingMonitorEngine)recordingMonitor, _audioFactory, _uploader, _locationServiceRecorder, _timeProvider);

    /// <summary>
    /// Same wiring as audio, but with the video capture factory, so the device capture and evidence
    /// item come from the video factory.
    /// </summary>
    public IEvidenceMediaCapture CreateVideoCapture(IMediaDeviceInfo deviceInfo, IAudioRecordingMonitor recordingMonitor)
        => new EvidenceMediaCapture(_logger, deviceInfo, (IMediaRecordingMonitorEngine)recordingMonitor, _videoFactory, _uploader, _locationServiceRecorder, _timeProvider);

    /// <summary>
    /// Photo capture takes a preview monitor, so a device can be previewed before the image is
    /// taken.
    /// </summary>
    public IEvidenceMediaCapture CreatePhotoCapture(IMediaDeviceInfo deviceInfo, IVideoPreviewMonitor recordingMonitor)
        => new EvidenceMediaCapture(_logger, deviceInfo, (IMediaRecordingMonitorEngine)recordingMonitor, _photoFactory, _uploader, _locationServiceRecorder, _timeProvider);

    /// <summary>
    /// Starts the video, audio and barcode watchers in that order.
    /// </summary>
    public void SessionStarting()
    {
        _videoDeviceWatcher?.StartWatcher();
        _audioDeviceWatcher?.StartWatcher();
        _barcodeDeviceWatcher?.StartWatcher();
    }

    /// <summary>
    /// Stops the watchers without disposing them, so a later SessionStarting can start them again.
    /// </summary>
    public void SessionEnding()
    {
        _videoDeviceWatcher?.StopWatcher();
        _audioDeviceWatcher?.StopWatcher();
        _barcodeDeviceWatcher?.StopWatcher();
    }

    /// <summary>
    /// Disposes the watchers directly, without stopping them first.
    /// </summary>
    public void Dispose()
    {
        _logger.LogInformation($"Disposing {nameof(EvidenceMediaCaptureService)}");
        //Stop monitoring the device watchers
        _audioDeviceWatcher?.Dispose();
        _videoDeviceWatcher?.Dispose();
        _barcodeDeviceWatcher?.Dispose();
        _logger.LogInformation($"Disposed {nameof(EvidenceMediaCaptureService)}");
    }
}
