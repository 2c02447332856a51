/*
 * Sync state used for an item's upload status, download status and combined status in
 * ISyncStatusSummary.
 */
namespace Pelravel.Responder.Core.Media.Syncing
{
    public enum SyncStatus
    {
        Synced,       // Fully synced
        Pending,      // Waiting for sync (e.g. files not yet downloaded)
        Syncing,       // In progress
        Error         // Could not sync (offline, etc.)
    }
}
