/*
 * Contracts for barcode scanning from an image file or a live video source. File scans return
 * their result from DetectFromFileAsync, while live scans report each hit through BarcodeDetected
 * between StartDetectingAsync and StopDetectingAsync.
 */
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Capture.Video;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Capture.Barcode;

public interface IBarcodeDetectionService : System.IDisposable
{
    event System.EventHandler<IBarcodeResult> BarcodeDetected;
    event System.EventHandler BarcodeError;
    /// <summary>
    /// Detects barcodes from an image file. Can run concurrently with other operations.
    /// </summary>
    Task<IBarcodeResult?> DetectFromFileAsync(string filename);
    /// <summary>
    /// Packages the detection pipeline with the specified video source and starts detecting barcodes.
    /// If the video source is null, detection will not run until a video source is provided.
    /// </summary>
    Task<IBarcodeInitializationResult> StartDetectingAsync(
        IMediaDeviceInfo? deviceInfo,
        IVideoPreviewMonitor? recordingMonitor);
    Task StopDetectingAsync();
}

public interface IBarcodeInitializationResult
{
    bool Success { get; }
    bool SupportsVideo { get; }
}

/// <summary>
/// Holds the decoded text and the symbology name as a plain string; file scans and live scans use
/// the same shape.
/// </summary>
public interface IBarcodeResult
{
    string Text { get; }
    string Format { get; }
}
