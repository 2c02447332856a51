/*
 * Keeps a sync-status aggregate over the notes the notes service reports. The constructor opens a
 * DynamicData change subscription that starts tracking each added note's NoteSyncSummary and stops
 * tracking each removed note's. Disposing releases the base aggregator first and then that
 * subscription.
 */
using DynamicData;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Note;

namespace Pelravel.Responder.Records.Services.Internal.Services.Notes;

public class NoteServiceSyncSummary : SyncStatusAggregator
{
    private readonly IDisposable _subscription;

    public NoteServiceSyncSummary(INotesService service)
    {
        _subscription = service.ConnectToNoteChanges()
            .OnItemAdded(OnNoteAdded)
            .OnItemRemoved(OnNoteRemoved)
            .Subscribe();
    }

    private void OnNoteRemoved(INote note)
    {
        UnTrackItemStateChange(note.NoteSyncSummary);
    }

    private void OnNoteAdded(INote note)
    {
        TrackItemStateChange(note.NoteSyncSummary);
    }

    public override void Dispose()
    {
        base.Dispose();
        _subscription?.Dispose();
    }
}
