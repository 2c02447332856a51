/*
 * Wraps a Windows MediaCapture for still photos. The constructor creates the capture and hooks its
 * Failed event. InitializeAsync must run with the stored settings before CaptureAsync encodes a
 * JPEG into the caller's stream. Both methods log errors and then rethrow them. Device failures at
 * run time are logged and passed on through Failed as message text, StopAsync only reports a zero
 * length, and Dispose releases the MediaCapture.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Windows.Media.Capture;
using Windows.Media.MediaProperties;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Photo;

/// <summary>
/// Implementation of <see cref="IMediaDeviceCapture"/> for video capture initializing with a photo configuration.
/// </summary>
public class PhotoMediaDeviceCapture : IMediaDeviceCapture
{
    private readonly ILogger _logger;
    private readonly MediaCaptureInitializationSettings _settings;

    public event EventHandler<string> Failed;
    
    public PhotoMediaDeviceCapture(ILogger logger, MediaCaptureInitializationSettings settings)
    {
        _logger = logger;
        _settings = settings;

        MediaCapture = new MediaCapture();
        // Subscribing here, before InitializeAsync, lets device failures raised during or after
        // initialization reach Failed.
        MediaCapture.Failed += OnCaptureFailed;
    }

    /// <inheritdoc cref="IMediaDeviceCapture.MediaCapture"/>
    public MediaCapture MediaCapture { get; }
        
    public async Task InitializeAsync()
    {
        try
        {
            _logger.LogInformation("Initializing device capture");
            await MediaCapture.InitializeAsync(_settings);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to create and configure media capture");
            // A bare throw keeps the original stack trace, so callers get the platform exception
            // itself after it has been logged.
            throw;
        }    
    }

    public async Task CaptureAsync(Stream stream)
    {
        try
        {
            _logger.LogInformation("Starting photo capture");
            // AsRandomAccessStream adapts the .NET stream to the WinRT stream type that the
            // capture API needs; this method does not close or dispose the caller's stream.
            await MediaCapture.CapturePhotoToStreamAsync(ImageEncodingProperties.CreateJpeg(), stream.AsRandomAccessStream());
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to start preview");
            throw;
        }
    }

    /// <inheritdoc cref="IMediaDeviceCapture.StopAsync"/>
    /// <remarks><see cref="TimeSpan.Zero"/> is always returned as photo capture length can't be determined.</remarks>
    public Task<TimeSpan> StopAsync()
    {
        return Task.FromResult(TimeSpan.Zero);
    }
        
    private void OnCaptureFailed(MediaCapture sender, MediaCaptureFailedEventArgs args)
    {
        _logger.LogError("Device capture failed, {code}, {message}", args.Code, args.Message);
        // Subscribers get only the message text, while the numeric code goes to the log alone.
        Failed?.Invoke(this,  args.Message);
    }

    /// <inheritdoc cref="IDisposable.Dispose"/>
    public void Dispose()
    {
        _logger.LogInformation("Disposing device capture");
        MediaCapture?.Dispose();
    }
}
