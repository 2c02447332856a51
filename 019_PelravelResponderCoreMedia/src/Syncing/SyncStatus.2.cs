namespace Pelravel.Responder.Core.Media.Syncing;

public enum SyncStatus
{
    Syncing,
    Pending,
    Error,
    Synced
}
