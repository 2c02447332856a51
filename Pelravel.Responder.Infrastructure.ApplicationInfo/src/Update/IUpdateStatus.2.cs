using System;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Update;

/// <summary>
/// Represents a status of the app updater
/// </summary>
public interface IUpdateStatus
{
    /// <summary>
    /// Gets the update availability (or expedition mode)
    /// </summary>
    UpdateAvailability Availability { get; }

    /// <summary>
    /// Gets a value indicating whether there is any update and none are in progress
    /// </summary>
    bool UpdateAvailable { get; }

    /// <summary>
    /// Check start time, null if not checked before
    /// </summary>
    DateTime? CheckStartTime { get; }

    /// <summary>
    /// Check end time, null if not checked before
    /// </summary>
    DateTime? CheckEndTime { get; }

    /// <summary>
    /// Gets the error occurred from the last time it was checked
    /// </summary>
    Exception? Error { get; }

    /// <summary>
    /// Gets a value indicating whether the last time it was checked it returned an error
    /// </summary>
    bool HasError { get; }

    /// <summary>
    /// Gets a value indicating whether the service is offline (might be true also in error state)
    /// </summary>
    bool IsOffline { get; }
}
