/*
 * Callback that receives the summary whose sync status changed.
 */
namespace Pelravel.Responder.Core.Media.Syncing
{
    public interface ISyncStatusSummaryListener
    {
        void OnSyncStatusChanged(ISyncStatusSummary item);
    }
}
