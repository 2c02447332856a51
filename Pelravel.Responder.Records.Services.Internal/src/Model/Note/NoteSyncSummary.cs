/*
 * Combines three sync sources into one note-level status, all on the note's lock: the note's
 * items, the links summary and the note status summary. The constructor tracks all three and then
 * aggregates once.
 */
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Model.Note;
using System;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    public class NoteSyncSummary : SyncStatusAggregator
    {
        public NoteSyncSummary(INoteInternal noteInternal)
            : base(noteInternal.Lock, Guid.NewGuid().ToString())
        {
            // The cast throws if the note's Items does not implement ISyncStatusSummary.
            TrackItemStateChange((ISyncStatusSummary)noteInternal.Items);
            TrackItemStateChange(noteInternal.Links.SyncSummary);
            TrackItemStateChange(noteInternal.NoteStatusSyncSummary);
            AggregateSyncStatus();
        }

        protected sealed override void AggregateSyncStatus()
        {
            base.AggregateSyncStatus();
        }
    }
}
