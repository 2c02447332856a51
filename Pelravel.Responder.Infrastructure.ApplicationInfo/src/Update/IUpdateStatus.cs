/*
 * Records the outcome of one update check: its availability, check start and end times, any error,
 * and derived flags.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Update {
    public interface IUpdateStatus {
        UpdateAvailability Availability { get; }
        bool UpdateAvailable { get; }
        DateTime? CheckStartTime { get; }
        DateTime? CheckEndTime { get; }
        Exception Error { get; }

        bool HasError { get; }

        bool IsOffline { get; }
    }
}
