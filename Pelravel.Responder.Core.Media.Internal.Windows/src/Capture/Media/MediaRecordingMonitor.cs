/*
 * Base for platform recording monitors: it holds a logger for subclasses and leaves starting and
 * stopping the monitoring of a device capture entirely to them.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Capture.Media;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;

public abstract class MediaRecordingMonitor : IMediaRecordingMonitorEngine
{
    protected readonly ILogger _logger;

    protected MediaRecordingMonitor(ILogger logger)
    {
        _logger = logger;
    }

    // IMediaRecordingMonitorEngine Implementation
    public abstract Task StartMonitorAsync(IMediaDeviceCapture capture);

    public abstract Task StopMonitorAsync();
}
