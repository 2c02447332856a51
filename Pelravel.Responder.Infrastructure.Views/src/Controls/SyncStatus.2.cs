namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    /// <summary>
    /// Enumerates the synchronization state of an item.
    /// </summary>
    public enum SyncStatus
    {
        Synced = 0,
        Pending = 1,
        Syncing = 2,
        Error = 3
    }
}
