using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Capture.Video;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Capture.Barcode;

public interface IBarcodeDetectionService : IDisposable
{
    event EventHandler<IBarcodeResult> BarcodeDetected;
    event EventHandler BarcodeError;

    Task<IBarcodeResult> DetectFromFileAsync(string filename);
    Task<IBarcodeInitializationResult> StartDetectingAsync(IMediaDeviceInfo deviceInfo, IVideoPreviewMonitor recordingMonitor);
    Task StopDetectingAsync();
}
