/*
 * Drives one media device through evidence capture in three phases: monitoring or preview,
 * recording into a stream supplied to CaptureAsync, and stopping, which stamps timing and
 * locations onto the evidence item and releases the device. The public entry points
 * StartMonitoring, StartCapture, StopCapture and Dispose return without waiting, and each hands an
 * Unsafe counterpart to UpdateActionAsync so it runs on the one-slot _recordingLock. StartCapture
 * creates the evidence item and passes this object to the uploader together with a file name built
 * from the item. The shared state is _capture, _evidenceItem and Status, and Status has its own
 * lock so that it can be read at any time.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Media;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using SemaphoreSlim = System.Threading.SemaphoreSlim;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;

/// <summary>
/// Acts as the capture and also as the IEvidenceMediaRecording handed to the uploader, so one
/// instance holds one device, at most one live device capture and at most one evidence item.
/// </summary>
public class EvidenceMediaCapture : IEvidenceMediaCapture, IDisposable, IEvidenceMediaRecording
{
    private readonly ILocationServiceRecorder _locationServiceRecorder;
    private readonly ITimeProvider _timeProvider;
    private readonly IEvidenceMediaCaptureFactory _mediaCaptureFactory;
    private readonly IEvidenceMediaCaptureUploader _mediaCaptureUploader;
    private readonly IMediaRecordingMonitorEngine? _mediaRecordingMonitor;
    private readonly ILogger _logger;
    /// <summary>
    /// Only read and written through Status, under _statusLock.
    /// </summary>
    private CapturingStatus _status;
    private readonly SemaphoreSlim _recordingLock;
    private readonly object _statusLock;
    /// <summary>
    /// Set by StartCapture, read by CaptureAsync and the stop path, and cleared by
    /// DisposeCaptureUnsafe.
    /// </summary>
    private IInternalEvidenceItem? _evidenceItem;
    /// <summary>
    /// Replaced on each monitoring start and nulled when disposed, so a non-null value means a
    /// device capture is initialised or being initialised.
    /// </summary>
    private IMediaDeviceCapture? _capture;

    public event EventHandler? StatusChanged;

    public EvidenceMediaCapture(ILogger logger,
        IMediaDeviceInfo device,
        IMediaRecordingMonitorEngine? mediaRecordingMonitor,
        IEvidenceMediaCaptureFactory mediaCaptureFactory,
        IEvidenceMediaCaptureUploader mediaCaptureUploader,
        ILocationServiceRecorder locationServiceRecorder,
        ITimeProvider timeProvider)
    {
        Device = device;
        _mediaRecordingMonitor = mediaRecordingMonitor;
        _mediaCaptureFactory = mediaCaptureFactory;
        _mediaCaptureUploader = mediaCaptureUploader;
        _locationServiceRecorder = locationServiceRecorder;
        _timeProvider = timeProvider;
        _logger = logger;
        // With an initial and maximum count of one, at most one holder can own the semaphore at a
        // time, so the operations queued through it never overlap.
        _recordingLock = new SemaphoreSlim(1, 1);
        _statusLock = new object();
    }

    public IMediaDeviceInfo Device { get; }
    public IMediaRecordingMonitor? RecordingMonitor => _mediaRecordingMonitor;

    public CapturingStatus Status
    {
        get
        {
            lock (_statusLock)
                return _status;
        }

        // Compares and assigns under the lock, but raises StatusChanged after releasing it, so
        // handlers never run while holding _statusLock; assigning the current value raises
        // nothing.
        private set
        {
            var statusChanged = false;

            lock (_statusLock)
            {
                if (!Equals(_status, value))
                {
                    _status = value;
                    statusChanged = true;
                }
            }

            if (statusChanged)
                StatusChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The returned task is dropped, so the caller neither waits for nor sees a failure; the
    /// outcome shows only through Status and StatusChanged.
    /// </summary>
    public void StartMonitoring() => StartMonitoringAsync();  // Fire and forget

    private Task StartMonitoringAsync() => UpdateActionAsync(StartMonitoringUnsafeAsync);

    private async Task StartMonitoringUnsafeAsync()
    {
        using var scope = _logger.NewScope(s => s.Monitoring(Device));
        try
        {
            // Start initializing MediaCapture for device being used
            _logger.LogStartOperation("Starting media monitor");
            // The earlier capture is unsubscribed and disposed before it is replaced, so a
            // repeated start leaves no old device open and no stale Failed handler attached.
            if (_capture != null)
            {
                _capture.Failed -= OnCaptureFailed;
                _capture.Dispose();
            }
            _capture = _mediaCaptureFactory.CreateMediaDeviceCapture(Device);
            _capture.Failed += OnCaptureFailed;
            await _capture.InitializeAsync();

            // Start monitoring media
            if (_mediaRecordingMonitor != null)
                await _mediaRecordingMonitor.StartMonitorAsync(_capture);

            _logger.LogEndOperationSuccess($"Successfully started media monitor");
            // Reached only after initialisation and the optional monitor start both succeed.
            Status = CapturingStatus.Monitoring;
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, $"Error starting media monitor");
            // This already runs inside the queued action, so it calls the Unsafe stop directly;
            // that leaves Status as Failed and _capture null.
            await StopCapturingAsyncUnsafe(CapturingStatus.Failed);
        }
    }

    /// <summary>
    /// The item is returned at once, before monitoring or recording has started.
    /// </summary>
    public IEvidenceItem StartCapture()
    {
        _evidenceItem = _mediaCaptureFactory.CreateEvidenceItem();
        StartCaptureAsync(_evidenceItem); // fire and forget
        return _evidenceItem;
    }

    private Task StartCaptureAsync(IInternalEvidenceItem item) => UpdateActionAsync(() => StartCaptureAsyncUnsafe(item));

    public async Task StartCaptureAsyncUnsafe(IInternalEvidenceItem item)
    {
        if (Status != CapturingStatus.Monitoring)
        {
            // it hasn't been manually set to monitoring so lets start it.
            await StartMonitoringUnsafeAsync();
            // If starting the monitor failed, Status is now Failed and the uploader is never
            // called.
            if (Status != CapturingStatus.Monitoring)
                return;
        }

        // start recording
        _mediaCaptureUploader.StartCaptureAndQueueForUpload(this, item, GetUploadFileName(item));
    }

    /// <summary>
    /// Example: a Video item with Id 42 gives "Video-42.mp4"; any type other than the three listed
    /// gives "Media-42", with no extension.
    /// </summary>
    private string GetUploadFileName(IEvidenceItem item)
    {
        var id = item.Id;
        return item.EvidenceType switch
        {
            EvidenceType.Audio => $"Audio-{id}.mp4",
            EvidenceType.Photo => $"Image-{id}.jpeg",
            EvidenceType.Video => $"Video-{id}.mp4",
            _ => $"Media-{id}"
        };
    }

    /// <summary>
    /// Marks the state Recording, stamps the start time, starts location recording and writes the
    /// device output into the stream; it then queues a normal stop, and on any exception it queues
    /// a stop with Failed and rethrows.
    /// </summary>
    public async Task CaptureAsync(Stream stream)
    {
        using var scope = _logger.NewScope(s => s.Recording(_evidenceItem));
        try
        {
            _logger.LogStartOperation("Capturing media");
            Status = CapturingStatus.Recording;
            // The stop path needs StartTime to compute EndTime for audio and video.
            _evidenceItem.StartTime = _timeProvider.GetLocalNow();

            // Start recording locations for the evidence
            _locationServiceRecorder.Start();

            //start capturing
            await _capture.CaptureAsync(stream);

            //capturing done
            await StopCapturingAsync();
            _logger.LogStartOperation("Successfully captured media");
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to capture media");

            // reset our state
            await StopCapturingAsync(CapturingStatus.Failed);
            throw;
        }
    }

    public void StopCapture() => StopCapturingAsync(); // Fire and forget
    private Task StopCapturingAsync(CapturingStatus status = CapturingStatus.Idle) => UpdateActionAsync(() => StopCapturingAsyncUnsafe(status));

    /// <summary>
    /// The device is only stopped when Recording or Monitoring, but the finally block always stops
    /// the monitor, disposes the capture, clears the evidence item and sets the requested status.
    /// </summary>
    public async Task StopCapturingAsyncUnsafe(CapturingStatus status = CapturingStatus.Idle)
    {
        using var scope = _logger.NewScope(s => s.Recording(_evidenceItem));
        try
        {
            // we can stop capturing if it is capturing, or just monitoring. Such as if a user is previewing
            // media before capturing.
            if (Status == CapturingStatus.Recording || Status == CapturingStatus.Monitoring)
            {
                _logger.LogStartOperation("Stopping media recording");
                //Stop the capture
                if (_capture != null)
                {
                    var duration = await _capture.StopAsync();
                    var evidence = _evidenceItem;
                    // Example: StartTime 10:00:00 and a returned duration of 90 seconds give
                    // EndTime 10:01:30; audio and video keep every recorded location.
                    if (evidence is { EvidenceType: EvidenceType.Audio or EvidenceType.Video, StartTime: not null })
                    {
                        evidence.EndTime = evidence.StartTime + duration;

                        // stop recording our locations and add them to the evidence
                        evidence.Locations = await _locationServiceRecorder.StopAsync();
                    }
                    else if (evidence is { EvidenceType: EvidenceType.Photo })
                    {
                        // A photo keeps only the last location recorded.
                        var locations = await _locationServiceRecorder.StopAsync();
                        _evidenceItem.Locations = locations.TakeLast(1);
                    }
                }

                _logger.LogEndOperationSuccess("Successfully stopped media recording");
            }
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Error stopping media recording");
        }
        finally
        {
            // The monitor is stopped before the capture it was started on is disposed.
            await DisposeMonitorAsyncUnsafe();
            DisposeCaptureUnsafe(status);
        }
    }

    private Task UpdateActionAsync(Func<Task> task) => _recordingLock.RunAsync(task); // lock is primitive, so it's safe to use async here

    private void OnCaptureFailed(object sender, string message)
    {
        _logger.LogError("Evidence media capture failed with error: {0}", message);
        // Task.Run moves the queued stop off the thread that raised Failed.
        Task.Run(NotifyCaptureError);
    }

    public async void NotifyCaptureError()
    {
        await StopCapturingAsync(CapturingStatus.Failed);
    }

    private async Task DisposeMonitorAsyncUnsafe()
    {
        try
        {
            if (_mediaRecordingMonitor != null)
            {
                _logger.LogInformation("Disposing monitor");
                //Use try catch so issues releasing the Monitor doesn't break the flow. We should however log out appropriately
                await _mediaRecordingMonitor.StopMonitorAsync();
                _logger.LogInformation("Successfully disposed monitor");
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error disposing monitor");
        }
    }

    private void DisposeCaptureUnsafe(CapturingStatus status = CapturingStatus.Idle)
    {
        try
        {
            if (_capture != null)
            {
                _logger.LogInformation("Disposing capture");
                //Use try catch so issues releasing the capture doesn't break the flow. We should however log out appropriately
                _capture.Dispose();
                // Unsubscribing here prevents a later Failed event from this capture from queuing
                // another stop.
                _capture.Failed -= OnCaptureFailed;
                _capture = null;
                _logger.LogInformation("Successfully disposed capture");
            }

            //Clear the evidence item as things are stopping
            _evidenceItem = null;

            //change to the new status
            Status = status;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error disposing capture");
        }
    }

    /// <summary>
    /// The async void method returns before the stop has finished.
    /// </summary>
    public async void Dispose() // Don't wait for task here
    {
        await StopCapturingAsync();
    }
}
