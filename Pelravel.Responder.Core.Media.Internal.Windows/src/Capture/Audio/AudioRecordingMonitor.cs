/*
 * Reports the input level of the device being monitored or recorded: it reads the capture's audio
 * frames and raises VolumeChanged with the peak of each frame's samples, from 0 (silence) to 1
 * (full scale).
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Capture.Audio;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;
using Pelravel.Responder.Core.Media.Internal.Windows.Capture.Video;
using Windows.Media;
using Windows.Media.Capture;
using Windows.Media.Capture.Frames;
using WinRT;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Audio;

public class AudioRecordingMonitor : MediaRecordingMonitor, IAudioRecordingMonitor
{
    /// <summary>
    /// Set only while monitoring; StopMonitorAsync disposes it and sets it back to null, so a
    /// second stop does nothing.
    /// </summary>
    private MediaFrameReader? _frameReader;

    public event EventHandler<double>? VolumeChanged;

    public AudioRecordingMonitor(ILogger<IAudioRecordingMonitor> logger) : base(logger)
    {
    }

    public override async Task StartMonitorAsync(IMediaDeviceCapture capture)
    {
        try
        {
            // Takes the first frame source that carries audio; the capture must already be
            // initialized for FrameSources to hold anything.
            var audioSource = capture.MediaCapture.FrameSources.Values
                .FirstOrDefault(x => x.Info.MediaStreamType == MediaStreamType.Audio);

            // Without an audio source there are no VolumeChanged events, but no exception either.
            if (audioSource == null)
            {
                _logger.LogWarning("Could not find an audio frame source for the audio level monitor");
                return;
            }

            _frameReader = await capture.MediaCapture.CreateFrameReaderAsync(audioSource);
            // The handler is attached before StartAsync so the first frames are not missed.
            _frameReader.FrameArrived += OnFrameArrived;
            await _frameReader.StartAsync();
        }
        catch (Exception ex)
        {
            // A failure part way through, such as after the reader was created, is cleaned up by
            // the stop path, and the error is logged rather than thrown.
            await StopMonitorAsync();
            _logger.LogError(ex, "Failed to start audio level monitor");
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
            _logger.LogError(ex, "Failed to stop audio level monitor");
        }
        finally
        {
            // Disposal runs even when StopAsync throws, so the reader is never left half stopped.
            _frameReader?.Dispose();
            _frameReader = null;
        }
    }

    private void OnFrameArrived(MediaFrameReader sender, MediaFrameArrivedEventArgs args)
    {
        try
        {
            // Only the newest frame is taken, so frames that arrive faster than they are handled
            // are dropped and the level follows the latest one.
            using var frame = sender.TryAcquireLatestFrame();
            using var audioFrame = frame?.AudioMediaFrame?.GetAudioFrame();
            if (audioFrame != null)
            {
                VolumeChanged?.Invoke(this, GetPeak(audioFrame));
            }
        }
        catch (Exception ex)
        {
            // Errors are caught per frame so that one bad frame does not stop later events.
            _logger.LogError(ex, "Failed to read audio level");
        }
    }

    /// <summary>
    /// Frames from the capture's audio source hold 32-bit float samples.
    /// </summary>
    private static unsafe double GetPeak(AudioFrame audioFrame)
    {
        // The using declarations keep the buffer and its reference locked until the method
        // returns, after the loop has read through the raw pointer.
        using var buffer = audioFrame.LockBuffer(AudioBufferAccessMode.Read);
        using var reference = buffer.CreateReference();
        reference.As<IMemoryBufferByteAccess>().GetBuffer(out var data, out var capacity);

        var samples = (float*)data;
        var peak = 0d;
        // The capacity is in bytes, so dividing by the 4-byte float size gives the sample count;
        // for example, 1920 bytes is 480 samples.
        for (var i = 0; i < capacity / sizeof(float); i++)
        {
            peak = Math.Max(peak, Math.Abs(samples[i]));
        }

        // Float samples can exceed magnitude 1 when clipping, so the peak is capped; for example,
        // 1.3 is reported as 1.
        return Math.Min(peak, 1d);
    }
}
