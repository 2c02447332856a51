/*
 * The working side of a device monitor: the capture service starts and stops its watcher with the
 * session.
 */
using Pelravel.Responder.Core.Media.Capture.Media;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media;

public interface IMediaDeviceMonitorEngine : IMediaDeviceMonitor
{
    void StartWatcher();

    void StopWatcher();
}
