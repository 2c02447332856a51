/*
 * Combines the sync statuses of the notes, forms and evidence services into one aggregate. The
 * constructor reads each service's SyncStatus once, exposes it through a property and registers it
 * with the base aggregator, so the overall state reflects all three.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Sync;

namespace Pelravel.Responder.Records.Services.Internal.Sync;

public class GlobalSyncStatus : SyncStatusAggregator, IGlobalSyncStatus
{
    public GlobalSyncStatus(INotesService notesService, IFormsService formsService, IEvidenceService evidenceService)
    {
        NotesSync = notesService.SyncStatus;
        FormsSync = formsService.SyncStatus;
        EvidenceSync = evidenceService.SyncStatus;

        // Tracking is set up only here, and the three properties are never reassigned after
        // construction.
        TrackItemStateChange(NotesSync);
        TrackItemStateChange(FormsSync);
        TrackItemStateChange(EvidenceSync);
    }

    public ISyncStatusAggregator NotesSync { get; }
    public ISyncStatusAggregator FormsSync { get; }
    public ISyncStatusAggregator EvidenceSync { get; }
}
