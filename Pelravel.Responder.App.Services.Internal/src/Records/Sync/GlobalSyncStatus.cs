/*
 * Combines the sync status aggregators of the notes, forms and evidence services into one
 * aggregator. Each of the three is tracked as a child for the overall state, and each is also
 * exposed for per-category status. Each service's SyncStatus is read once, at construction.
 */
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Sync;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Internal.Records.Sync;

public class GlobalSyncStatus : SyncStatusAggregator, IGlobalSyncStatus
{
    public GlobalSyncStatus(INotesService notesService, IFormsService formsService, IEvidenceService evidenceService)
    {
        NotesSync = notesService.SyncStatus;
        FormsSync = formsService.SyncStatus;
        EvidenceSync = evidenceService.SyncStatus;
        TrackItemStateChange(NotesSync);
        TrackItemStateChange(FormsSync);
        TrackItemStateChange(EvidenceSync);
    }

    public ISyncStatusAggregator NotesSync { get; }
    public ISyncStatusAggregator FormsSync { get; }
    public ISyncStatusAggregator EvidenceSync { get; }
}
