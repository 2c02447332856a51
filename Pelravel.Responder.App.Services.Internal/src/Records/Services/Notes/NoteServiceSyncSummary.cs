/*
 * Keeps an aggregator in step with the notes service. It subscribes to note changes, tracks each
 * added note's sync summary, and untracks that summary when the note is removed.
 */
using System;
using System.Reactive.Linq;
using DynamicData;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Notes;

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

    /// <summary>
    /// Disposes the base aggregator first and then ends the note-change subscription.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        _subscription?.Dispose();
    }
}
