/*
 * One device's capture session: initialise it, capture into a stream until stopped, and report a
 * failure of the device; the preview and level monitors read its MediaCapture.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Media.Capture;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;

public interface IMediaDeviceCapture : IDisposable
{
    event EventHandler<string> Failed;

    MediaCapture MediaCapture { get; }

    Task InitializeAsync();

    Task CaptureAsync(Stream stream);

    /// <summary>
    /// Stops the capture and returns the length of what was recorded.
    /// </summary>
    Task<TimeSpan> StopAsync();
}
