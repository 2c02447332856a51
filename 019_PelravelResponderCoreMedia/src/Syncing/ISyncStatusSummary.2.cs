namespace Pelravel.Responder.Core.Media.Syncing;

public interface ISyncStatusSummary
{
    string ClientId { get; }

    SyncStatus SyncStatus { get; }

    void RegisterForStateChange(ISyncStatusSummaryListener listener);

    void UnRegisterForStateChange(ISyncStatusSummaryListener listener);
}
