/*
 * Combines the sync status of a note's evidence items, its links and its own send and receive
 * status into one summary, under the note's lock.
 */
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public class NoteSyncSummary : SyncStatusAggregator
{
    public NoteSyncSummary(INoteInternal noteInternal) : base(noteInternal.Lock,
        Guid.NewGuid().ToString())
    {
        TrackItemStateChange(noteInternal.EvidenceItems);
        TrackItemStateChange(noteInternal.Links.SyncSummary);
        TrackItemStateChange(noteInternal.NoteStatusSyncSummary);
    }
}
