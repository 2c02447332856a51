namespace Pelravel.Responder.Core.Media.Syncing;

public interface ISyncStatusSummaryListener
{
    void OnSyncStatusChanged(ISyncStatusSummary item);
}
