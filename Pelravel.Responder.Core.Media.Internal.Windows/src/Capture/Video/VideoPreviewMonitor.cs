/*
 * Shows a live preview from a device capture. StartMonitorAsync picks the first color VideoRecord
 * frame source and opens a BGRA8 frame reader. StopMonitorAsync unhooks, stops and disposes that
 * reader. For each frame, the pixels are read on the arrival thread and then written, through the
 * UI dispatcher, into a WriteableBitmap. The bitmap is recreated and announced through
 * VideoPreviewSourceUpdated whenever the frame size changes. Errors are logged, not thrown.
 */
using Windows.Graphics.Imaging;
using Windows.Media.Capture;
using Windows.Media.Capture.Frames;
using Windows.Media.MediaProperties;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Pelravel.Responder.Core.Media.Capture.Video;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Video;

/// <summary>
/// Implementation of <see cref="IVideoPreviewMonitor"/>.
/// </summary>
public class VideoPreviewMonitor : MediaRecordingMonitor, IVideoPreviewMonitor
{
    private readonly IUiDispatchService _uiDispatchService;

    private WriteableBitmap _videoPreviewSource;
    private MediaFrameReader _frameReader;

    public event EventHandler VideoPreviewSourceUpdated;

    public VideoPreviewMonitor(ILogger<IVideoPreviewMonitor> logger, IUiDispatchService uiDispatchService) : base(logger)
    {
        _uiDispatchService = uiDispatchService;
    }

    /// <summary>
    /// Stays null until the first frame is drawn and becomes a new instance after each size change,
    /// so consumers should rebind on VideoPreviewSourceUpdated.
    /// </summary>
    public object VideoPreviewSource => _videoPreviewSource;

    public override async Task StartMonitorAsync(IMediaDeviceCapture mediaDeviceCapture)
    {
        try
        {
            var  mediaCapture = mediaDeviceCapture.MediaCapture;

            var colorSourceInfo = mediaCapture.FrameSources.FirstOrDefault(x => IsSuitableFrameSource(x.Value));
            // When no source matches, FirstOrDefault returns a default pair whose Value is null,
            // and the check below catches that.
            var colorFrameSource = colorSourceInfo.Value;

            if (colorFrameSource == null)
            {
                _logger.LogWarning("Could not find suitable frame source for the video preview monitor");
                return;
            }
            
            _frameReader = await mediaCapture.CreateFrameReaderAsync(colorFrameSource, MediaEncodingSubtypes.Bgra8);
            _frameReader.FrameArrived += OnFrameArrived;
            
            await _frameReader.StartAsync();
        }
        catch (Exception ex)
        {
            // If a later step fails, for example StartAsync after the reader was created, the
            // reader is cleaned up here; the caller still sees a normal return.
            await StopMonitorAsync();
            _logger.LogError(ex, "Failed to start video preview monitor");
        }
    }

    public override async Task StopMonitorAsync()
    {
        try
        {
            if (_frameReader != null)
            {
                _frameReader.FrameArrived -= OnFrameArrived;
                await _frameReader.StopAsync();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to stop the video preview");
        }
        finally
        {
            try
            {
                _frameReader?.Dispose();
                // Clearing the field makes a repeated stop harmless, and OnFrameArrived's null
                // check then skips frames that race with shutdown.
                _frameReader = null;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to dispose of the video preview");
            }
        }
    }

    private bool IsSuitableFrameSource(MediaFrameSource source)
    {
        return
            // We can use Color, Depth, Infrared or Other, but the preview will only look through color sources
            source.Info.MediaStreamType == MediaStreamType.VideoRecord // It must be the record stream
            && source.Info.SourceKind == MediaFrameSourceKind.Color; // Must be not be depth, for example
    }
    
    private async void OnFrameArrived(MediaFrameReader sender, MediaFrameArrivedEventArgs args)
    {
        try
        {
            // The frame and bitmap are disposed only after the awaited UI update finishes, so the
            // dispatched lambda can still read bmp's size.
            using var frame = _frameReader?.TryAcquireLatestFrame();
            using var bmp = frame?.VideoMediaFrame?.SoftwareBitmap;

            if (bmp != null && bmp.BitmapPixelFormat == BitmapPixelFormat.Bgra8)
            {
                var pixels = VideoPreviewHelper.GetPixels(bmp);
                
                await _uiDispatchService.InvokeAsync(() =>
                {
                    // Rebuilt on the first frame or on a size change; for example, a 640x480
                    // bitmap that gets a 1280x720 frame is replaced before the write.
                    if (_videoPreviewSource == null
                        || !Equals(_videoPreviewSource.PixelWidth, bmp.PixelWidth)
                        || !Equals(_videoPreviewSource.PixelHeight, bmp.PixelHeight))
                    {
                        _videoPreviewSource = CreateVideoPreviewSource(bmp);
                        VideoPreviewSourceUpdated?.Invoke(this, EventArgs.Empty);
                    }

                    WriteToVideoPreviewSource(_videoPreviewSource, pixels);
                });
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to write preview frame");
        }
    }
    
    /// <summary>
    /// BGRA8 frame bytes are shown as Bgr32, since both store four bytes per pixel in blue, green,
    /// red order and Bgr32 ignores the fourth byte.
    /// </summary>
    private static WriteableBitmap CreateVideoPreviewSource(SoftwareBitmap bmp)
    {
        return new WriteableBitmap(
            bmp.PixelWidth,
            bmp.PixelHeight,
            bmp.DpiX,
            bmp.DpiY,
            System.Windows.Media.PixelFormats.Bgr32,
            BitmapPalettes.WebPaletteTransparent);
    }

    private static void WriteToVideoPreviewSource(WriteableBitmap imageSource, byte[] pixels)
    {
        // Get the stride so the data can be written in using the library
        var stride = (imageSource.PixelWidth * imageSource.Format.BitsPerPixel + 7) / 8;

        // Write the pixels
        imageSource.WritePixels(
            new System.Windows.Int32Rect(0, 0, imageSource.PixelWidth, imageSource.PixelHeight),
            pixels, stride, 0);
    }
}
