/*
 * The working side of a recording monitor: a capture session starts it on its device capture and
 * stops it when the session ends.
 */
using System.Threading.Tasks;
using Pelravel.Responder.Core.Media.Capture.Media;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;

public interface IMediaRecordingMonitorEngine : IMediaRecordingMonitor
{
    Task StartMonitorAsync(IMediaDeviceCapture capture);

    Task StopMonitorAsync();
}
