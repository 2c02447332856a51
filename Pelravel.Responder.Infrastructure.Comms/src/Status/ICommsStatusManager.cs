namespace Pelravel.Responder.Infrastructure.Comms.Status;

/// <summary>
/// Interface for managing and updating the communication status.
/// </summary>
public interface ICommsStatusManager
{
    /// <summary>
    /// Gets the current communication status.
    /// </summary>
    CommsStatus Status { get; }

    /// <summary>
    /// Gets the time of the first communication outcome that caused the connection to be considered lost.
    /// </summary>
    DateTimeOffset? DisconnectedAt { get; }

    /// <summary>
    /// Event that is raised when the status changes.
    /// </summary>
    event EventHandler<CommsStatusChange> StatusChanged;

    /// <summary>
    /// Notifies the communication status manager of the outcome of a communication operation.
    /// </summary>
    /// <param name="outcome">The outcome of the communication operation.</param>
    void NotifyCommsOperationOutcome(CommsOperationOutcome outcome);


    /// <summary>
    /// Checks the connection status.
    /// </summary>
    void CheckConnection();
}
