namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Update;

/// <summary>
/// The class represents a full auto-updater service.
/// It acts both as a sender and a receiver to the update logic
/// </summary>
public interface IUpdateService
{
    /// <summary>
    /// Occurs when a new status is sent from the update mechanism
    /// </summary>
    event EventHandler<IUpdateStatus> LastStatusUpdated;

    /// <summary>
    /// Occurs when a new checking state is sent from the update mechanism
    /// </summary>
    event EventHandler<bool> IsCheckingChanged;

    /// <summary>
    /// Occurs when a new update state is sent from the update mechanism
    /// </summary>
    event EventHandler<bool> IsUpdatingChanged;

    /// <summary>
    /// Gets the last update status received
    /// </summary>
    IUpdateStatus LastStatus { get; }

    /// <summary>
    /// Gets a value indicating whether update service is current checking for updates
    /// </summary>
    bool IsChecking { get; }

    /// <summary>
    /// Gets a value indicating whether update service is downloading an update
    /// </summary>
    bool IsUpdating { get; }

    /// <summary>
    /// The source of the updates (opposed to a raw config file location)
    /// </summary>
    Uri AppInstallerUri { get; }

    /// <summary>
    /// Initiates a check for updates
    /// </summary>
    Task<IUpdateStatus> CheckStatusAsync();

    /// <summary>
    /// Initiates update or check for updates, if force is false and check for updates wasn't performed, a check for
    /// updates will be made instead of update.
    /// </summary>
    /// <param name="updatePercentage">Progress delegate message to get the progress in percentages</param>
    /// <param name="restart">Optional: Restart the app following a successful update</param>
    /// <returns>True for successful update</returns>
    Task<bool> TryUpdateAsync(Action<int> updatePercentage, bool restart = true);
}
