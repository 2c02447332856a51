/*
 * Exposes detected user activity as a timestamped event, together with the current activity state.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Platform.AppActivity;

public interface IApplicationActivityMonitor
{
    event EventHandler<DateTime>? ActivityDetected;
    DateTime LastActiveTime { get; }
    bool IsActive { get; }
}
