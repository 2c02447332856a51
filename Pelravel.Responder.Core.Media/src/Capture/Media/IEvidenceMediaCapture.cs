/*
 * A capture session on one device, whose Status changes are announced by StatusChanged.
 * StartCapture returns the evidence item being recorded, or null.
 */
using Pelravel.Responder.Core.Media.Evidence;
using System;

namespace Pelravel.Responder.Core.Media.Capture.Media;

public enum CapturingStatus
{
    Idle,
    Monitoring,
    Recording,
    Failed
}

public interface IEvidenceMediaCapture : IDisposable
{
    event System.EventHandler StatusChanged;

    public IMediaRecordingMonitor RecordingMonitor { get; }
    public IMediaDeviceInfo? Device { get; }
    public CapturingStatus Status { get; }
    void StartMonitoring();
    IEvidenceItem? StartCapture();
    void StopCapture();
}
