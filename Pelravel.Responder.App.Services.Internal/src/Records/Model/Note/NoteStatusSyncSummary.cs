/*
 * Turns a note's own send and receive states into upload and download sync statuses, sharing the
 * note's lock with its base summary.
 */
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public class NoteStatusSyncSummary : SyncStatusSummary
{
    private readonly INoteInternal _noteInternal;

    /// <summary>
    /// Each summary gets a fresh random identifier and computes its status at once, so it is usable
    /// as soon as it is built.
    /// </summary>
    public NoteStatusSyncSummary(INoteInternal noteInternal) : base(noteInternal.Lock, Guid.NewGuid().ToString())
    {
        _noteInternal = noteInternal;
        Initialise();
    }

    public void Initialise()
    {
        CalculateAndUpdateSyncStatus();
    }

    public void RefreshStatus(INoteUpdateContext context)
    {
        // Listeners are told only when the recalculation reports a change, and the notice is
        // queued on the context to run after the current update rather than inside it.
        if (CalculateAndUpdateSyncStatusUnsafe()) context.RunActionPostUpdate(InformListenersStateChange);
    }

    protected override SyncStatus CalculateUploadSyncStatusUnsafe()
    {
        return _noteInternal.SendStatus switch
        {
            SendStatus.Sending => SyncStatus.Syncing,
            SendStatus.New or SendStatus.Unsent => SyncStatus.Pending,
            SendStatus.Error or SendStatus.TooLarge or SendStatus.Conflicted => SyncStatus.Error,
            _ => SyncStatus.Synced
        };
    }

    protected override SyncStatus CalculateDownloadSyncStatusUnsafe()
    {
        return _noteInternal.ReceiveStatus switch
        {
            ReceiveStatus.Receiving => SyncStatus.Syncing,
            ReceiveStatus.Error => SyncStatus.Error,
            _ => SyncStatus.Synced
        };
    }
}
