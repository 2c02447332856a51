/*
 * Reads barcodes with the Windows barcode scanner chosen from the barcode device watcher: it claims
 * the scanner, turns on decoding and its software trigger, and reports each decoded label through
 * BarcodeDetected and each scanner error through BarcodeError. A camera-based scanner also feeds
 * the video preview monitor from its camera, opened read-only beside the scanner. A file holds a
 * barcode's data as text; its symbology is not known.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Capture.Barcode;
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Capture.Video;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Photo;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Windows.Devices.PointOfService;
using Windows.Media.Capture;
using Windows.Security.Cryptography;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Barcode;

public class BarcodeDetectionService : IBarcodeDetectionService
{
    private readonly ILogger<BarcodeDetectionService> _logger;
    private readonly ILogger<IMediaDeviceCapture> _captureLogger;
    /// <summary>
    /// Start and stop both go through this single-slot semaphore, so their setup and teardown of
    /// the fields below never interleave.
    /// </summary>
    private readonly SemaphoreSlim _lock = new(1, 1);
    private BarcodeScanner? _scanner;
    private ClaimedBarcodeScanner? _claimedScanner;
    /// <summary>
    /// This is the camera capture opened beside a camera-based scanner for the preview; it stays
    /// null for a scanner without a camera.
    /// </summary>
    private IMediaDeviceCapture? _previewCapture;
    private IMediaRecordingMonitorEngine? _previewMonitor;

    public event EventHandler<IBarcodeResult>? BarcodeDetected;
    public event EventHandler? BarcodeError;

    public BarcodeDetectionService(ILogger<BarcodeDetectionService> logger, ILogger<IMediaDeviceCapture> captureLogger)
    {
        _logger = logger;
        _captureLogger = captureLogger;
    }

    public async Task<IBarcodeResult?> DetectFromFileAsync(string filename)
    {
        // The whole file text becomes the label; an empty file gives null, and a missing file
        // throws from ReadAllTextAsync.
        var text = await System.IO.File.ReadAllTextAsync(filename);
        return string.IsNullOrEmpty(text) ? null : new BarcodeResult(text, BarcodeSymbologies.GetName(BarcodeSymbologies.Unknown));
    }

    public Task<IBarcodeInitializationResult> StartDetectingAsync(IMediaDeviceInfo? deviceInfo, IVideoPreviewMonitor? recordingMonitor)
        => _lock.RunAsync(() => StartDetectingUnsafeAsync(deviceInfo, recordingMonitor));

    private async Task<IBarcodeInitializationResult> StartDetectingUnsafeAsync(IMediaDeviceInfo? deviceInfo, IVideoPreviewMonitor? recordingMonitor)
    {
        // Stopping first releases any scanner claimed by an earlier start, so a second start
        // replaces the session instead of holding two claims.
        await StopDetectingUnsafeAsync();

        // Without a device or a video source there is nothing to detect with yet.
        if (deviceInfo == null || recordingMonitor is not IMediaRecordingMonitorEngine monitor)
        {
            // The first flag tells whether detection started and the second whether a camera
            // preview runs, as in the success return below.
            return new BarcodeInitializationResult(false, false);
        }

        try
        {
            _scanner = await BarcodeScanner.FromIdAsync(deviceInfo.Id);
            // Claiming gives this process exclusive use of the scanner, and the handlers are
            // attached before EnableAsync so that no early scan is lost.
            _claimedScanner = await _scanner.ClaimScannerAsync();
            _claimedScanner.DataReceived += OnDataReceived;
            _claimedScanner.ErrorOccurred += OnErrorOccurred;
            // Decoding must be on for reports to carry a filled ScanDataLabel.
            _claimedScanner.IsDecodeDataEnabled = true;
            await _claimedScanner.EnableAsync();
            // The software trigger starts scanning without a hardware button press.
            await _claimedScanner.StartSoftwareTriggerAsync();

            // An empty VideoDeviceId means the scanner has no camera to preview.
            var supportsVideo = !string.IsNullOrEmpty(_scanner.VideoDeviceId);
            if (supportsVideo)
            {
                // SharedReadOnly lets the preview read the camera that the scanner is already
                // using, without taking control of it.
                _previewCapture = new PhotoMediaDeviceCapture(_captureLogger, new MediaCaptureInitializationSettings
                {
                    VideoDeviceId = _scanner.VideoDeviceId,
                    StreamingCaptureMode = StreamingCaptureMode.Video,
                    SharingMode = MediaCaptureSharingMode.SharedReadOnly,
                    MemoryPreference = MediaCaptureMemoryPreference.Cpu
                });
                await _previewCapture.InitializeAsync();
                // The monitor is stored only after the capture has initialized, so if
                // initialization fails, stop has no monitor to call.
                _previewMonitor = monitor;
                await monitor.StartMonitorAsync(_previewCapture);
            }

            return new BarcodeInitializationResult(true, supportsVideo);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to start barcode detection");
            // Stopping here unhooks and disposes whatever was set up before the failure.
            await StopDetectingUnsafeAsync();
            return new BarcodeInitializationResult(false, false);
        }
    }

    public Task StopDetectingAsync() => _lock.RunAsync(StopDetectingUnsafeAsync);

    /// <summary>
    /// Runs without taking the lock, because callers already hold it; StartDetectingUnsafeAsync
    /// calls this while holding it, so taking it again would deadlock the single-slot semaphore.
    /// </summary>
    private async Task StopDetectingUnsafeAsync()
    {
        try
        {
            if (_claimedScanner != null)
            {
                // Handlers are detached first, so no report or error event fires during teardown.
                _claimedScanner.DataReceived -= OnDataReceived;
                _claimedScanner.ErrorOccurred -= OnErrorOccurred;
                await _claimedScanner.StopSoftwareTriggerAsync();
            }

            if (_previewMonitor != null)
            {
                await _previewMonitor.StopMonitorAsync();
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error stopping barcode detection");
        }
        finally
        {
            // Disposal runs even when a stop step throws; the claimed scanner is released before
            // the scanner itself, and all four fields return to null so the next start begins
            // fresh.
            _claimedScanner?.Dispose();
            _claimedScanner = null;
            _scanner?.Dispose();
            _scanner = null;
            // The monitor is dropped but not disposed here, since it came from the caller.
            _previewMonitor = null;
            _previewCapture?.Dispose();
            _previewCapture = null;
        }
    }

    private void OnDataReceived(ClaimedBarcodeScanner sender, BarcodeScannerDataReceivedEventArgs args)
    {
        var report = args.Report;
        // ScanDataLabel holds the decoded bytes, read as UTF-8 text, and ScanDataType is the
        // numeric symbology, turned into its name.
        var text = CryptographicBuffer.ConvertBinaryToString(BinaryStringEncoding.Utf8, report.ScanDataLabel);
        BarcodeDetected?.Invoke(this, new BarcodeResult(text, BarcodeSymbologies.GetName(report.ScanDataType)));
    }

    private void OnErrorOccurred(ClaimedBarcodeScanner sender, BarcodeScannerErrorOccurredEventArgs args)
    {
        // Subscribers get only the signal, with no detail; the message is kept in the log.
        _logger.LogError("Barcode scanner error: {message}", args.ErrorData.Message);
        BarcodeError?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose()
    {
        // Dispose returns before the stop finishes, so the scanner may still be claimed briefly
        // afterwards; stop errors are logged inside the stop.
        StopDetectingAsync(); // Fire and forget
    }
}
