namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// Given a synchronization status.
/// </summary>
public enum SyncStatus
{
    /// <summary>
    /// The status is synchronized.
    /// </summary>
    Synced,

    /// <summary>
    /// The status is not synchronized.
    /// </summary>
    Pending,

    /// <summary>
    /// The status is currently syncing.
    /// </summary>
    Syncing,

    /// <summary>
    /// There was an error with synchronization.
    /// </summary>
    Error,
}
