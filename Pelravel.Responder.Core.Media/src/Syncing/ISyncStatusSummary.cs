/*
 * Sync state of one item, split into upload, download and overall status, with listeners that
 * register to hear changes.
 */
namespace Pelravel.Responder.Core.Media.Syncing
{
    public interface ISyncStatusSummary
    {
        string ClientId { get; }
        SyncStatus UploadSyncStatus { get; }
        SyncStatus DownloadSyncStatus { get; }
        SyncStatus SyncStatus { get; }
        void RegisterForStateChange(ISyncStatusSummaryListener listener); 
        void UnRegisterForStateChange(ISyncStatusSummaryListener listener);
    }
}
