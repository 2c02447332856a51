using Pelravel.Responder.Core.Media.Evidence;
using System;

namespace Pelravel.Responder.Core.Media.Capture.Media;

public enum CapturingStatus
{
    Stopped,
    Monitoring,
    Capturing,
    Error
}

public interface IEvidenceMediaCapture : IDisposable
{
    event EventHandler StatusChanged;

    IMediaRecordingMonitor RecordingMonitor { get; }
    IMediaDeviceInfo Device { get; }
    CapturingStatus Status { get; }

    void StartMonitoring();

    IEvidenceItem StartCapture();

    void StopCapture();
}
